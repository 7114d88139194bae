/*
 * Serves as the base for tutorial overlay parts. Open and Close toggle the object and an opening
 * flag that subclasses read, and EndTutorialParts raises onTutorialPartsEnd for whoever drives the
 * tutorial. It also parses layout strings such as "x:0, y:1, w:2, h:3" into a map from key to
 * float. It applies x/y as the anchored position, anchor_x as the horizontal anchor and w/h as the
 * size, and subclasses choose which keys and transforms to use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// チュートリアルのパーツの基底クラス
  /// </summary>
  public abstract class AbstractTutorialParts : GameBehaviour
  {
    /// <summary>
    /// 表示を行う
    /// </summary>
    public virtual void Open()
    {
      CachedGameObject.SetActive(true);
      _IsOpening = true;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public virtual void Close()
    {
      CachedGameObject.SetActive(false);
      _IsOpening = false;
    }

    /// <summary>
    /// 次へを行う
    /// </summary>
    public void ClickNext()
    {
      EndTutorialParts();
    }

    /// <summary>
    /// チュートリアルのパーツが終了する
    /// </summary>
    public void EndTutorialParts()
    {
      // The default empty handler keeps this non-null unless every handler has been removed.
      if(onTutorialPartsEnd != null)
      {
        onTutorialPartsEnd();
      }
    }

    public event Action onTutorialPartsEnd = () => {};

    private const char _POSITION_MAIN_DELIMITER = ',';
    private const char _POSITION_SUB_DELIMITER = ':';
    private const string _ANCHOR_X_KEY = "anchor_x";
    private const string _POSITION_X_KEY = "x";
    private const string _POSITION_Y_KEY = "y";
    private const string _SIZE_W_KEY = "w";
    private const string _SIZE_H_KEY = "h";

    protected bool _IsOpening;

    /// <summary>
    /// 文字列をプロパティリストに変更する
    /// </summary>
    /// <param name="text">文字列</param>
    /// <returns>プロパティリスト</returns>
    protected Dictionary<string, float> _ConvertProperty(string text)
    {
      var dictionary = new Dictionary<string, float>();

      // text = "x:0, y:1, w:2, h:3"
      // メインの区切り文字をもとに分割
      var propertyArray = text.Trim().Split(_POSITION_MAIN_DELIMITER);

      foreach (var property in propertyArray)
      {
        // propertyArray = {"x:0", "y:1", "w:2", "h:3"}
        // サブの区切り文字をもとに分割
        var additionalPropertyArray = property.Trim().Split(_POSITION_SUB_DELIMITER);

        // Entries without exactly one colon, such as "x" or "a:b:c", are skipped. A non-numeric
        // value makes float.Parse throw, and a repeated key makes Add throw.
        if (additionalPropertyArray.Length == 2)
        {
          // additionalPropertyArray = {"x", "0"}
          dictionary.Add(additionalPropertyArray[0].Trim(), float.Parse(additionalPropertyArray[1].Trim(), CultureInfo.InvariantCulture));
        }
      }

      return dictionary;
    }

    /// <summary>
    /// 指定のトランスフォームに対してサイズ押ししを行う
    /// </summary>
    /// <param name="positionText">位置とサイズのデータ</param>
    /// <param name="positionTransform">位置を行うトランスフォーム</param>
    /// <param name="sizeTransform">サイズを行うトランスフォーム</param>
    protected void _ChangePartsSizePosition(string positionText, Transform positionTransform, RectTransform sizeTransform)
    {
      var positionDictionary = _ConvertProperty(positionText);

      // Uses the plain x, y, w and h keys; the cast throws if positionTransform is not a
      // RectTransform.
      _ChangePartsSizePosition(positionDictionary, (RectTransform)positionTransform, sizeTransform, _POSITION_X_KEY, _POSITION_Y_KEY, _SIZE_W_KEY, _SIZE_H_KEY);
    }

    /// <summary>
    /// 指定のトランスフォームに対してサイズ押ししを行う
    /// </summary>
    /// <param name="positionDictionary">位置とサイズのデータ</param>
    /// <param name="positionTransform">位置を行うトランスフォーム</param>
    /// <param name="sizeTransform">サイズを行うトランスフォーム</param>
    protected void _ChangePartsSizePosition(Dictionary<string, float> positionDictionary, RectTransform positionTransform, RectTransform sizeTransform, string xKey, string yKey, string wKey, string hKey)
    {
      var x = positionTransform.localPosition.x;
      var y = positionTransform.localPosition.y;

      // A missing x or y falls back to the current localPosition component, which is then written
      // as anchoredPosition.
      if (positionDictionary.ContainsKey(xKey))
      {
        x = positionDictionary[xKey];
      }

      if (positionDictionary.ContainsKey(yKey))
      {
        y = positionDictionary[yKey];
      }

      // Without anchor_x, both horizontal anchors reset to the centre, 0.5, rather than keeping
      // their value. For example, anchor_x:0 pins them to the left edge, so x is then measured
      // from there.
      var anchorX = 0.5f;
      if (positionDictionary.ContainsKey(_ANCHOR_X_KEY))
      {
        anchorX = positionDictionary[_ANCHOR_X_KEY];
      }

      positionTransform.anchorMax = new Vector2(anchorX, positionTransform.anchorMax.y);
      positionTransform.anchorMin = new Vector2(anchorX, positionTransform.anchorMin.y);

      var position = new Vector3(x, y);
      positionTransform.anchoredPosition = position;

      // w, hの指定がない場合は現在のサイズのまま
      var w = sizeTransform.sizeDelta.x;
      var h = sizeTransform.sizeDelta.y;

      if (positionDictionary.ContainsKey(wKey))
      {
        w = positionDictionary[wKey];
      }

      if (positionDictionary.ContainsKey(hKey))
      {
        h = positionDictionary[hKey];
      }

      // Only keys present in the map change the size; for example, "w:200" sets the width to 200
      // and keeps the height.
      sizeTransform.sizeDelta = new Vector2(w, h);
    }
  }
}
