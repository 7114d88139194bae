using System;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI
{
	/// <summary>
	/// テクスチャパッキング機能を提供するクラス
	/// </summary>
	public class ManaTexturePacker
	{
		private Texture2D _packedCompressedTexture;
		private Texture2D _packedCompressedAlphaTexture;

		/// <summary>
		/// ETC_RGB4 stores 4 bits per pixel, which is half a byte, so a 1024 px square atlas needs
		/// 1024 * 1024 / 2 = 524288 bytes.
		/// </summary>
		private const float _bytePerPixel = 0.5f;

		private Dictionary<uint, int> _idToTextureIndexMap = new Dictionary<uint, int>();
		private Dictionary<uint, Rect> _idToUvsMap = new Dictionary<uint, Rect>();
		/// <summary>
		/// Reverse map from a slot's rect to the id in it, so an id that loses its slot can be
		/// dropped from _idToUvsMap.
		/// </summary>
		private Dictionary<Rect, uint> _uvsToIdMap = new Dictionary<Rect, uint>();
		private List<uint> _idList = new List<uint>();

		private int _uvsIndexer;
		private int _atlasSize;
		private int _alphaAtlasSize;
		private byte[] _atlasData;
		private byte[] _alphaAtlasData;
		private int _textureSize;
		private int _alphaTextureSize;
		private int _maxUvsCount;

		private ResourceManager.TextureType _textureType;

		/// <summary>
		/// Slot indices ordered from least to most recently used. The front entry is the one reused
		/// once the atlas is full.
		/// </summary>
		private LinkedList<int> _textureIndexOverridePriorityList = new LinkedList<int>();

		/// <summary>
		/// パックされたテクスチャを取得します
		/// </summary>
		/// <value> パックされたテクスチャ </value>
		public Texture2D PackedCompressedTexture{
			get{

				return _packedCompressedTexture;
			}
		}

		/// <summary>
		/// パックされたアルファテクスチャを取得します
		/// </summary>
		/// <value> パックされたテクスチャ </value>
		public Texture2D PackedCompressedAlphaTexture{
			get{
				return _packedCompressedAlphaTexture;
			}
		}

		/// <summary>
		/// 初期化を行います
		/// </summary>
		/// <param name="atlasSize"> アトラスの一辺の長さ （px）</param>
		/// <param name="textureSize"> パック対象となるテクスチャの一辺の長さ （px）</param>
		/// <param name="alphaTextureSize"> パック対象となるアルファテクスチャの一辺の長さ （px）</param>
		/// <param name="textureType"> パック対象とするテクスチャの種類 （ResourceManager.TextureType より取得可能）</param>
		public void Initialize(int atlasSize, int textureSize, int alphaTextureSize, ResourceManager.TextureType textureType){
			_atlasSize = atlasSize;
			// The alpha atlas holds the same grid as the color atlas at the alpha texture's scale.
			// For example, a 2048 atlas with 256 px textures and 128 px alpha textures gives an
			// alpha atlas of 2048 * 128 / 256 = 1024.
			_alphaAtlasSize = (int)((float)atlasSize * ((float)alphaTextureSize / (float)textureSize));
			_textureSize = textureSize;
			_alphaTextureSize = alphaTextureSize;
			_textureType = textureType;
			// Number of square slots in the grid. For example, 2048 / 256 = 8 per side gives 64
			// slots.
			_maxUvsCount = (_atlasSize / _textureSize) * (_atlasSize / _textureSize);

			// byte配列を介してアトラスへコピーするので、初期化しておく。
			_atlasData = new byte[(int)(_atlasSize * _atlasSize * _bytePerPixel)];
			_alphaAtlasData = new byte[(int)(_alphaAtlasSize * _alphaAtlasSize * _bytePerPixel)];

			// パック用テクスチャーを作成
			_packedCompressedTexture = new Texture2D(_atlasSize, _atlasSize, _GetTextureFormat(), false, true);
			_packedCompressedAlphaTexture = new Texture2D(_alphaAtlasSize, _alphaAtlasSize, _GetTextureFormat(), false, true);
		}

		/// <summary>
		/// <para>指定のテクスチャが、パックされたテクスチャの中で存在するかを返します</para>
		/// <para>Mana では、カードのイラストや、クエスト画像などを、アトラス化したテクスチャ上にパックしています</para>
		/// </summary>
		/// <returns><c>true</c>, if packed texture was hased, <c>false</c> otherwise.</returns>
		/// <param name="id"> 対象テクスチャの ID </param>
		public bool HasPackedTexture(uint id){
			return _idToUvsMap.ContainsKey(id);
		}

		/// <summary>
		/// <para>指定ID のテクスチャと、そのアルファテクスチャを、パックされたテクスチャ中の位置に設定します</para>
		/// </summary>
		/// <param name="rawImage"> RawImage </param>
		/// <param name="id"> 設定するテクスチャの ID </param>
		/// <param name="withAlpha"> アルファテクスチャも設定するかどうか </param>
		public void SetPackedTexture(RawImage rawImage, uint id, bool withAlpha = true){
			if(!HasPackedTexture (id)){
				return;
			}

			var _alphaTexture = withAlpha ? _packedCompressedAlphaTexture : null;
			rawImage.GetComponent<UIRawImageSplitAlpha> ().SetTexture
			(
				_packedCompressedTexture,
				_alphaTexture
			);
			// The uv rect picks this id's cell out of the shared atlas texture.
			rawImage.uvRect = _idToUvsMap[id];
		}

		/// <summary>
		/// <para> 指定のテクスチャを、パック対象テクスチャとして追加し、アトラス Texture2D へ書き込む </para>
		/// </summary>
		/// <param name="id"> 追加するテクスチャの ID </param>
		public void AddTexture(uint id){
			AddTextures(new List<uint> { id });
		}

		/// <summary>
		/// <para> 指定のテクスチャリストを、パック対象テクスチャとして追加し、アトラス Texture2D へ書き込む </para>
		/// <para> AddTexture を直接使わず、このメソッドを使ったほうが処理が速い </para>
		/// </summary>
		/// <param name="idList"> 追加するテクスチャの ID のリスト </param>
		public void AddTextures(List<uint> idList){
			// 途中で false になっても、中断せず、すべてを追加してから結果を判定する
			// true がない = 何も追加されていないので、アトラス用テクスチャの書き込みを省略する
			var _AddTextureResults = new List<bool> ();
			// Every id is attempted even after one fails, so a single upload covers the whole
			// batch.
			for (int i = 0; i < idList.Count; i++)
			{
				_AddTextureResults.Add (_AddTexture (idList [i]));
			}

			var _isNothingAdded2 = _AddTextureResults.All(
				(bool isAdded) =>
				{
					return isAdded == false;
				}
			);

			//テクスチャは1つも追加されていない
			if(_isNothingAdded2){
				return;
			}

			// アトラステクスチャへの書き込み
			_packedCompressedTexture.LoadRawTextureData(_atlasData);
			_packedCompressedTexture.Apply();
			_packedCompressedAlphaTexture.LoadRawTextureData(_alphaAtlasData);
			_packedCompressedAlphaTexture.Apply();
		}

		/// <summary>
		/// 指定IDのテクスチャを、内部的にアトラスにパックします。
		/// </summary>
		/// <param name="id"></param>
		private bool _AddTexture(uint id){
			//既に存在する場合はアトラス化しない
			if (HasPackedTexture (id))
			{
				//使われた優先順位を更新
				_textureIndexOverridePriorityList.MoveToLast (_idToTextureIndexMap [id]);
				// The id is already packed. It is only marked as recently used and causes no
				// upload.
				return false;
			}
				
			var _compressType = this._GetTextureFormat();
			var _texture = (Texture2D)TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(_textureType, id);
			var _alphaTexture = (Texture2D)TeldaRel.Singleton<ResourceManager>.Instance.GetAlphaTexture<Texture>(_textureType, id);

			//テクスチャが存在しない場合は例外
			if (_texture == null)
			{
				throw new Exception(string.Format("id: {0} のテクスチャが存在しません", id));
			}
			if (_alphaTexture == null)
			{
				throw new Exception(string.Format("id: {0} のアルファテクスチャが存在しません", id));
			}

			//テクスチャインデックスを取得(uvsに使う）
			var _textureIndex = _GetTextureIndex();
			//idとtextureのインデックスを記録
			_idToTextureIndexMap[id] = _textureIndex;

			// アトラスへの書き込みを行う
			_UpdateAtlas(id, _texture, _textureIndex, false);

			// アトラス（アルファ側）への書き込みを行う
			_UpdateAtlas (id, _alphaTexture, _textureIndex, true);

			return true;
		}

		/// <summary>
		/// Texture のデータをアトラスのbyte配列へコピーする
		/// </summary>
		/// <param name="id">ユニークキー</param>
		/// <param name="texture">コピー元のテクスチャ</param>
		/// <param name="textureIndex">アトラス内でのテクスチャのインデックス</param>
		/// <param name="isAlpha"> アルファテクスチャの場合は <c>true</c>。アルファではないテクスチャの場合は、<c>false</c> </param>
		private void _UpdateAtlas(uint id, Texture2D texture, int textureIndex, bool isAlpha)
		{
			var _width = isAlpha ? _alphaTextureSize : _textureSize;
			var _height = isAlpha ? _alphaTextureSize : _textureSize;
			var _atlasWidth = isAlpha ? _alphaAtlasSize : _atlasSize;
			var _numPerLine = _atlasWidth / _width;
			// The source must already be ETC_RGB4 at exactly the slot size. The raw bytes are
			// copied as they are, with no conversion.
			byte[] _sourceData = texture.GetRawTextureData ();
			byte[] _atlasData = isAlpha ? this._alphaAtlasData : this._atlasData;
			this._UpdateAtlasAndroid (id, _numPerLine, _atlasData, _sourceData, _width, _height, _atlasWidth, textureIndex);
		}

		/// <summary>
		/// <para> 使用するテクスチャインデックスの取得処理をします </para>
		/// <para> 使われていない最も若いインデックスを優先的に割り当て、これ以上使えるインデックスがなくなったら、一番前に使われた（優先順位が高い）のを削除して割り当てます </para>
		/// </summary>
		/// <returns>The texture index.</returns>
		private int _GetTextureIndex()
		{
			var _textureIndex = 0;
			if(_uvsIndexer < this._maxUvsCount){
				// Slots are handed out in order until the grid is full; after that only reuse
				// happens.
				_textureIndex = _uvsIndexer++;
				// 新しく使われたため、優先順位を更新
				_textureIndexOverridePriorityList.AddLast(_textureIndex);
			}else{
				// 使われてから、一番長く経過していて優先順位が高い方から使う
				_textureIndex = _textureIndexOverridePriorityList.First.Value;
				// 使われたため、優先順位を更新
				_textureIndexOverridePriorityList.MoveToLast (_textureIndex);
			}
			return _textureIndex;
		}

		/// <summary>
		/// パックに使うテクスチャ圧縮方式を返す
		/// </summary>
		/// <returns> テクスチャ圧縮方式 </returns>
		private TextureFormat _GetTextureFormat(){
			return TextureFormat.ETC_RGB4;
		}

		/// <summary>
		/// 圧縮テクスチャのブロックを byte 配列上でアトラスへコピーする
		/// </summary>
		/// <param name="id">ユニークキー</param>
		/// <param name="numPerLine">アトラスの一行に並ぶテクスチャ数</param>
		/// <param name="atlasData">アトラスデータ</param>
		/// <param name="source">元データ</param>
		/// <param name="width">画像の幅</param>
		/// <param name="height">画像の高さ</param>
		/// <param name="atlasWidth">アトラスの幅</param>
		/// <param name="index">Textureのインデックス</param>
		private void _UpdateAtlasAndroid(uint id, int numPerLine, byte[] atlasData, byte[] source, int width, int height, int atlasWidth, int index)
		{
			var _x = index % numPerLine;
			var _y = index / numPerLine;
			// Bytes in one row of 4x4 blocks in the source, at 8 bytes per block. For example, a
			// 256 px width gives 64 blocks and 512 bytes.
			var _srcStep = ((width / 4) * 64) / 8;
			// Bytes in one row of blocks across the whole atlas. For example, a 2048 px atlas
			// gives 512 blocks and 4096 bytes.
			var _dstStep = 8 * (atlasWidth / 4);
			var _xStep = width / 4;
			var _yStep = height / 4;
			// The u and v offsets come from _y and _x respectively, matching how the block copy
			// below places the slot.
			var _uvs = new Rect(_y * (1f / numPerLine), _x * (1f / numPerLine), 1f / numPerLine, 1f / numPerLine);

			// アトラス上の書き込み開始位置を求める
			var _atlasBeginOffset = (index / numPerLine) * _srcStep;
			var _atlasBeginLine = (index % numPerLine) * _xStep;

			// アトラスへの書き込み
			for (var j = 0; j < _yStep; j++) {
				// The source block rows go into consecutive atlas block rows, starting at the
				// slot's row and column offsets.
				var _dstIndex = _atlasBeginOffset + (_atlasBeginLine + j) * _dstStep;
				var _srcStepCounter = j * _srcStep;
				//ソースのブロック一行分をアトラスの該当位置へコピーする
				System.Buffer.BlockCopy(source, _srcStepCounter, atlasData, _dstIndex, _srcStep);
			}

			// The slot is being reused, so the previous owner's uv entry is removed and
			// HasPackedTexture returns false for it.
			if (_uvsToIdMap.ContainsKey(_uvs))
			{
				_idToUvsMap.Remove(_uvsToIdMap[_uvs]);
			}

		   _idToUvsMap[id]= _uvs;

			_uvsToIdMap[_uvs] = id;
		}
	}
}
