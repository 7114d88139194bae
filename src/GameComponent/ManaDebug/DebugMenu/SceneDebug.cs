/*
 * Draws an IMGUI debug overlay whose menu contents come from subclasses. Start builds the scaler,
 * styles and rectangles, then calls SetupDebugMenu, where subclasses register items through
 * AddButton, AddLabel, AddLine and AddInputField. OnGUI stays blank until StartDebugMode runs
 * SetupDebugData and sets the initialized flag. While closed, OnGUI draws a transparent hotspot
 * plus memory, GC and FPS figures; clicking the hotspot opens the menu, which lays registered
 * items out in rows of four and disables the child EventSystem until it is closed. Text typed into
 * input fields is kept across frames in _textValues and read back by the paired buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Mana.Library;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
    /// <summary>
    /// デバッグメニューの提供クラステンプレートです
    /// </summary>
    public abstract class SceneDebug : GameBehaviour
    {
        // デバッグメニューの初期化
        protected abstract void SetupDebugMenu();

        // 設定値の初期化
        protected abstract void SetupDebugData();

        /// <summary>
        /// デバッグアイテム
        /// </summary>
        protected class DebugItem
        {
            /// <summary>
            /// Stores the callback without invoking it; Run is the only caller, and it passes this
            /// item so a callback can read ItemName or InitText.
            /// </summary>
            public DebugItem(ItemType type, string name, Action<DebugItem> callback, string initText = "")
            {
                Type = type;
                ItemName = name;
                _callback = callback;
                InitText = initText;
            }

            public ItemType Type { get; private set; }

            public string ItemName { get; private set; }

            /// <summary>
            /// Text shown in an input field until something has been typed; _MakeTextField falls
            /// back to it only when _textValues has no entry for the field.
            /// </summary>
            public string InitText { get; private set; }

            private Action<DebugItem> _callback;

            public void Run()
            {
                // A null callback makes Run do nothing; items registered with an empty lambda
                // still run, with no effect.
                if (_callback != null)
                {
                    _callback(this);
                }
            }

            /// <summary>
            /// Lets _ChangeItemName relabel an item after registration; the new name takes effect
            /// the next time the menu is drawn, and for an input field it also changes the
            /// _textValues key the field uses.
            /// </summary>
            public void ChangeItemName(string itemName)
            {
                ItemName = itemName;
            }

            /// <summary>
            /// Button and InputField are drawn by _DrawDebugMenuOnGUI itself; Line and Label fall
            /// into its default branch, which just runs the callback registered for them.
            /// </summary>
            public enum ItemType
            {
                Button,
                Line,
                InputField,
                Label,
            }

        }

        /// <summary>
        /// Chooses which top corner of the screen holds the debug hotspot and statistics box; see
        /// _CalcDebugButtonRect.
        /// </summary>
        public enum Alignment
        {
            TopLeft,
            TopRight,
        }

        // タイムインターバル
        private const float UpdateTime = 0.1f;

        // MB単位
        private const float SizeMB = 1024 * 1024;

        // ボタンの常設列数
        private const int ButtonColNum = 4;

        // ウィンドウマージン
        private const int LayoutMergin = 10;

        // デバッグメニュー起動ボタンマージン
        private const int DebugButtonMergin = 5;

        #region フィールド

        // デバッグアイテム
        protected Dictionary<uint, DebugItem> _debugDictionary = new Dictionary<uint, DebugItem>();

        // 入力値の保持
        protected Hashtable _textValues = new Hashtable();

        // 選択メニューの値
        private int _selectedInt = -1;

        // メモリ保持
        private float _allocMem;

        // MAXメモリ保持
        private float _peakAlloc;

        // GCの経過時間
        private float _delta;

        // FPS保持
        private float _fps;

        // 直近のGC経過時間
        private float _lastCollect;

        // 直近のGCカウント
        private float _lastCollectNum;

        // デルタ時間保持
        private float _waitTime;

        // 初期化判定
        private bool _isInitialized;

        // デバッグ起動ﾌﾗｸﾞ
        private bool _isDebugOpen;

        // 横並び判定
        private bool _isHorizontal;

        // 並び数
        private int _elementCount;

        // UIPattern保持
        private EventSystem _eventSystem;

        // デバッグアイテムID連番
        private uint _debugItemSeq = 0;

        // プラットフォーム依存

        // ウィンドウRect
        protected Rect _windowRect;

        // ウィンドウ内描画アリアRect
        protected Rect _drawAreaRect;

        // デバッグ起動ボタン
        protected Rect _debugButtonRect;

        // FPS描画ボタンRect
        protected Rect _drawDebugButtonRect;

        // ボタン幅
        protected float _buttonW;

        // ボタン高さ
        protected float _buttonH;

        // 表示スタイル

        // デバッグメニュー文字表示用
        protected GUIStyle _staticticsStyle;

        // デバッグメニュー文字表示用
        protected GUIStyle _debugButtonStyle;
        /// <summary>
        /// Built lazily by _GetDebugLabelStyle, like _debugButtonStyle.
        /// </summary>
        protected GUIStyle _debugLabelStyle;

        // GUIScaler
        protected GUIScaler _guiScaler;

        // FPS表示コントロールフラグ

        protected static bool SHOW_FPS = true;

        // デバッグリスト上のスクロール値

        // スクロール表示位置
        private Vector2 _scrollPoint;

        #endregion

        #region プロセスイベント

        /// <summary>
        /// 開始イベント
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
        [System.Diagnostics.Conditional("DEBUG")]
        private void Start()
        {
            // Order matters: _SetupForDebugWindow uses the _guiScaler created in _Initialize, and
            // its last step calls SetupDebugMenu, so items are registered before StartDebugMode
            // can enable drawing.
            _Initialize();
            _SetupForDebugWindow();
        }

        /// <summary>
        /// 初期化メソッド(仮想)
        /// </summary>
        protected virtual void _Initialize()
        {
            // Must exist before _CreateStatisticsGUIStyle, which scales its font size through it.
            _guiScaler = new GUIScaler();
            _staticticsStyle = _CreateStatisticsGUIStyle();
        }

        /// <summary>
        /// デバッグ用の初期化メソッド(仮想)
        /// </summary>
        protected virtual void _SetupForDebugWindow()
        {
            // ウィンドウ表示用
            float width = Screen.width*0.96f;
            // The window covers 96% of each screen dimension and is centered; on a 1000 x 500
            // screen it is 960 x 480 at (20, 10).
            float height = Screen.height*0.96f;
            _windowRect = new Rect((Screen.width-width)/2.0f, (Screen.height-height)/2.0f, width, height);

            // ウィンドウ内部表示用
            float mergin = _guiScaler.Convert(LayoutMergin);

            // The drawing area is the window inset by the scaled margin on every side. Buttons are
            // then sized so four fit per row: with a 960-wide window and a margin of 10, the width
            // is (int)(940 / 4 * 0.9) = 211 and the height (int)(211 * 0.4) = 84.
            _drawAreaRect = new Rect(_windowRect.x + mergin, _windowRect.y + mergin, 
                _windowRect.width - mergin * 2, _windowRect.height - mergin * 2);
            
            // 横サイズからボタン情報の幅を計算
            // ボタン自体の大きさを割合で変更
            _buttonW = (int)((width - mergin * 2) / ButtonColNum * 0.9f);

            // Newsボタンの画像ベース用
            _buttonH = (int)(_buttonW * 0.4f);

            // デバッグ起動用
            float debugButtonMergin = _guiScaler.Convert(DebugButtonMergin);

            // The hotspot rectangle is computed first and then shrunk by the scaled
            // DebugButtonMergin on each side. The box is drawn in the outer rectangle, while the
            // click area and statistics text use the inner one.
            _debugButtonRect = _CalcDebugButtonRect();

            _drawDebugButtonRect = new Rect(_debugButtonRect.x + debugButtonMergin,
                _debugButtonRect.y + debugButtonMergin,
                _debugButtonRect.width - debugButtonMergin*2,
                _debugButtonRect.height - debugButtonMergin*2);

            // Runs last so overrides of SetupDebugMenu can already rely on _buttonW, _buttonH and
            // the rectangles.
            SetupDebugMenu();
        }

        #region シーンデバッグメニューの設定(仮想)


        /// <summary>
        /// Overridable so subclasses can change the size used for every menu button and input field
        /// without touching _buttonW.
        /// </summary>
        protected virtual float _GetButtonW()
        {
            return _buttonW;
        }

        protected virtual float _GetButtonH()
        {
            return _buttonH;
        }

        #endregion

        // デバッグボタンの位置を計算
        private Rect _CalcDebugButtonRect()
        {
            // Offsets and size are given in unscaled units and passed through GUIScaler.Convert,
            // the same way LayoutMergin is.
            float x = _guiScaler.Convert(5);
            float y = _guiScaler.Convert(5);

            float width = _guiScaler.Convert(150);
            float height = _guiScaler.Convert(74);

            // アパート画面用究極対応
            switch (_GetDebugButtonAlignment())
            {
                case Alignment.TopRight:
                    // TopRight keeps the scaled top offset but sets x so the rectangle's right
                    // edge touches the screen edge with no margin; TopLeft falls through and keeps
                    // the scaled left offset.
                    x = Screen.width - width;
                    break;
            }

            return new Rect(x, y, width, height);
        }

        /// <summary>
        /// Override to move the hotspot and statistics box to the top right.
        /// </summary>
        protected virtual Alignment _GetDebugButtonAlignment()
        {
            return Alignment.TopLeft;
        }

        // 統計情報用Style作成
        private GUIStyle _CreateStatisticsGUIStyle()
        {
            // A plain style with white text and a scaled font, built in _Initialize; the
            // skin-based styles further down are instead created lazily during OnGUI.
            GUIStyle style = new GUIStyle();
            style.fontSize = (int)(_guiScaler.Convert(15));

            GUIStyleState normal = new GUIStyleState();
            normal.textColor = Color.white;

            style.normal = normal;

            return style;
        }

        /// <summary>
        /// デバッグモード起動(コンポーネントで共通)
        /// </summary>
        public void StartDebugMode()
        {
            // Must be called from outside. Until it runs, OnGUI returns immediately, so data
            // loaded in SetupDebugData is in place before any menu callback can fire.
            SetupDebugData();
            _isInitialized = true;
        }
        
        #endregion

        /// <summary>
        /// GUIイベント
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
        [System.Diagnostics.Conditional("DEBUG")]
        protected virtual void OnGUI()
        {
            // 初期化が終わるまで起動を許さない
            if (!_isInitialized)
            {
                return;
            }

            // デバッグ非起動時
            if (!_isDebugOpen)
            {
                // In the closed state the hotspot and the statistics share the same screen corner,
                // with the transparent button drawn first.
                _DrawDebugButtonOnGUI();
                _DrawStatisticsOnGUI();
                return;
            }

            // Nothing in this method closes the menu again; closing depends on
            // SwitchDebugWindow(false), which item callbacks and the exception handler below call.
            _DrawDebugMenuOnGUI();
        }

        /* 
         * 非表示ボタンを描画
         */
        private void _DrawDebugButtonOnGUI()
        {
            // The previous background colour is saved and restored right after the button, so the
            // fully transparent colour does not carry over to the statistics box drawn next.
            Color buttonColor = GUI.backgroundColor;
            
            // ボタンを透明化するためのアルファ値を指定
            GUI.backgroundColor = new Color(0f, 0f, 0f, 0f);

            bool isClick = GUI.Button(_drawDebugButtonRect, string.Empty);

            GUI.backgroundColor = buttonColor;
            if (isClick)
            {
                // Opening also deactivates the child EventSystem, so uGUI stops receiving input
                // while the menu is shown.
                SwitchDebugWindow(true);
            }
        }

        /* 
         * 統計情報の表示
         */
        private void _DrawStatisticsOnGUI()
        {
            // With SHOW_FPS off, neither the box nor the figures are drawn, and the counters stop
            // updating.
            if (!SHOW_FPS)
            {
                return;
            }

            // 値更新の設定
            _waitTime += Time.deltaTime;
            // Memory and FPS are sampled only after more than 0.1 s has accumulated. FPS comes
            // from the single frame that crosses the threshold, so a 0.02 s frame gives 1 / 0.02 =
            // 50 fps.
            if (_waitTime > UpdateTime)
            {
                _waitTime = 0.0f;
                _allocMem = GC.GetTotalMemory(false);
                // The peak is the highest sampled value, so allocations that rise and fall between
                // samples are not seen.
                _peakAlloc = _allocMem > _peakAlloc ? _allocMem : _peakAlloc;
                
                _fps = 1.0f / Time.deltaTime;
            }

            // GC計算
            int num = GC.CollectionCount(0);
            // GC.CollectionCount(0) counts generation-0 collections. When it changes, _delta
            // becomes the time since the previous observed change; before any earlier change
            // _lastCollect is 0, so the first value is the time since startup. Checks run only on
            // GUI events, so two collections between checks count as one interval.
            if (_lastCollectNum != num)
            {
                _lastCollectNum = num;
                _delta = Time.realtimeSinceStartup - _lastCollect;
                _lastCollect = Time.realtimeSinceStartup;
            }
            
            // 文字列生成
            StringBuilder sb = new StringBuilder();
            sb.Append("Used Mem: ");
            // Bytes are divided by 1024 * 1024, so 52,428,800 bytes prints as 50.00MB.
            sb.Append((_allocMem/SizeMB).ToString("0.00"));
            sb.Append("MB\n");
            sb.Append("Max Used: ");
            sb.Append((_peakAlloc/SizeMB).ToString("0.00"));
            sb.Append("MB\n");
            sb.Append("GC Frequency: ");
            sb.Append(_delta.ToString("0.00"));
            sb.Append("s\n");
            sb.Append("FPS: " + _fps.ToString("0.0") + " fps");

            // The empty box gives the backing in the outer rectangle, and the text sits in the
            // inset rectangle.
            GUI.Box(_debugButtonRect, string.Empty);
            GUI.Label(_drawDebugButtonRect, sb.ToString(), _staticticsStyle);
        }

        #region デバッグメニュー構築

        // デバッグメニューの描画
        protected virtual void _DrawDebugMenuOnGUI()
        {
            GUI.Box(_windowRect, string.Empty);

            // BeginArea and BeginVertical must be matched by their end calls after the loop. Any
            // row still open is ended with _EndHorizontal before EndVertical so the layout groups
            // stay nested.
            GUILayout.BeginArea(_drawAreaRect);

            GUILayout.BeginVertical();

            // デバッグアイテムの作成
            foreach (DebugItem item in _debugDictionary.Values)
            {
                try
                {
                    // Only buttons report clicks back. Input fields are drawn with their stored
                    // text, and their empty callback is not run here.
                    switch (item.Type)
                    {
                        case DebugItem.ItemType.Button:
                            if (_MakeItemButton(item.ItemName, _GetButtonW(), _GetButtonH()))
                            {
                                item.Run();
                            }
                            break;
                        case DebugItem.ItemType.InputField:
                            _MakeTextField(item.ItemName, _GetButtonW(), _GetButtonH(), item.InitText);
                            break;
                        default:
                            // Line and Label items draw through their callbacks, and both of them
                            // end the current row first.
                            item.Run();
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any exception thrown while drawing or running an item closes the menu and
                    // re-enables the EventSystem before it propagates.
                    SwitchDebugWindow(false);
                    throw e;
                }            
            }

            // Closes a row left open when the last items did not fill four columns, and resets the
            // counter for the next frame.
            _EndHorizontal();
            
            GUILayout.EndVertical();

            GUILayout.EndArea();
        }

        // ディレクトリを操作・閲覧するリストのスクロール描画
        protected void _DrawScrollView(string[] itemList, Action<int> selectCallback, Action backCallback)
        {
            // Drawn instead of the item menu by subclass list screens: a Back button, an
            // overridable header, then a one-column scrolling list.
            GUI.Box(_windowRect, string.Empty);

            GUILayout.BeginArea(_drawAreaRect);
            GUILayout.BeginVertical();

            if (_DrawButton("Back", _GetButtonW(), _GetButtonH()))
            {
                // Back only runs the callback through CallbackUtil.Run; returning to the normal
                // menu is up to that callback.
                CallbackUtil.Run(backCallback);
            }

            _DrawScrollHeader();

            // _scrollPoint persists between frames, so the list keeps its scroll position.
            _scrollPoint = GUILayout.BeginScrollView(_scrollPoint);
            _selectedInt = GUILayout.SelectionGrid(_selectedInt, itemList, 1);
            GUILayout.EndScrollView();
            GUILayout.EndVertical();
            GUILayout.EndArea();

            // SelectionGrid returns the clicked index. The index is handed to the callback once
            // and then reset to -1, so no entry stays highlighted and the same entry can be chosen
            // again.
            if (_selectedInt >= 0)
            {
                if (selectCallback != null)
                {
                    selectCallback(_selectedInt);
                }

                _selectedInt = -1;
            }
        }

        // ヘッダー描画(仮想)
        protected virtual void _DrawScrollHeader()
        {
        }

        #endregion

        #region デバッグメニュー独自メソッド

        /* 
         * ボタン生成とクリック判定
         */
        private bool _MakeItemButton(String buttonName, Single buttonW, Single buttonH)
        {
            // Shares _elementCount with _MakeTextField, so buttons and input fields fill the same
            // rows. With four columns, a count of 1 opens a row and a count of 4 closes it via
            // _EndHorizontal, which resets the count to 0 so the next item opens a fresh row.
            _elementCount++;

            // 以下に改行して列を設ける
            // ボタンの数や並ベタ数に基づい条件により、表示列数を変更
            if ((_elementCount%ButtonColNum) == 1)
            {
                GUILayout.BeginHorizontal();
                _isHorizontal = true;
            }

            bool isClick = _DrawButton(buttonName, buttonW, buttonH);

            // 行を区切る
            if ((_elementCount%ButtonColNum) == 0)
            {
                _EndHorizontal();
            }

            return isClick;
        }

        /* 
         * ボタンを生成
         */
        protected bool _DrawButton(String buttonName, Single buttonW, Single buttonH)
        {
            // Min and max width are both buttonW, which fixes the width, while the height is only
            // capped at buttonH.
            bool isClicked = GUILayout.Button(buttonName, _GetDebugButtonStyle(),
                                              GUILayout.MinWidth(buttonW),
                                              GUILayout.MaxWidth(buttonW),
                                              GUILayout.MaxHeight(buttonH));
            return isClicked;
        }

        /* 
         * ラベルを生成
         */
        protected void _DrawLabel(String labelText)
        {
            // Draws labels as layout boxes in the style from _GetDebugLabelStyle.
            GUILayout.Box(labelText, _GetDebugLabelStyle());
        }

        /* 
         * ラベルを表示
         */
        private void _MakeText(String text)
        {
            // A label always starts on its own line: any open row is closed and the column count
            // reset before it is drawn.
            _EndHorizontal();
            _DrawLabel(text);
        }

        private void _MakeTextField(string id, float width, float height, string initText)
        {
            _elementCount++;

            // 以下に改行して列を設ける
            // ボタンの数や並ベタ数に基づい条件により、表示列数を変更
            if ((_elementCount % ButtonColNum) == 1)
            {
                GUILayout.BeginHorizontal();
                _isHorizontal = true;
            }

            // The text shown comes from _textValues when present, otherwise from initText, so
            // typed text persists across frames.
            string remark = initText;

            if (_textValues.ContainsKey(id))
            {
                remark = _textValues[id].ToString();
                // The entry is removed and re-added below because Hashtable.Add throws on an
                // existing key.
                _textValues.Remove(id);
            }

            remark = GUILayout.TextField(remark, GUILayout.MinWidth(width), GUILayout.MaxWidth(width),
                                        GUILayout.MaxHeight(height));

            // The key is the item name, which the paired button registered by AddInputField reads
            // when clicked.
            _textValues.Add(id, remark);

            if ((_elementCount % ButtonColNum) == 0)
            {
                _EndHorizontal();
            }
        }


        private GUIStyle _GetDebugButtonStyle()
        {
            // Created lazily because it copies GUI.skin.button, which is only usable while OnGUI
            // runs; the copy gets a scaled size-20 font.
            if (_debugButtonStyle == null)
            {
                _debugButtonStyle = new GUIStyle (GUI.skin.button);
                
                _debugButtonStyle.fontSize = (int)(_guiScaler.Convert(20));
            }

            return _debugButtonStyle;
        }

        private GUIStyle _GetDebugLabelStyle()
        {
            if (_debugLabelStyle == null)
            {
                // Uses the same lazy pattern as the button style, copying the box skin with
                // middle-left alignment and a 1 x 1 texture as background.
                _debugLabelStyle = new GUIStyle(GUI.skin.box);

                _debugLabelStyle.fontSize = (int)(_guiScaler.Convert(20));
                _debugLabelStyle.alignment = TextAnchor.MiddleLeft;

                Texture2D background = new Texture2D(1, 1);
                background.SetPixel(1, 1, Color.black);
                background.Apply();

                _debugLabelStyle.normal.background = background;
            }
            return _debugLabelStyle;
        }

        protected virtual void SwitchDebugWindow(bool isOpen)
        {
            _isDebugOpen = isOpen;

            if (_eventSystem == null)
            {
                // The EventSystem is looked up once among this object's children and then cached.
                _eventSystem = GetComponentInChildren<EventSystem>();
            }

            // The EventSystem's object is disabled while the menu is open and re-enabled when it
            // closes.
            _eventSystem.gameObject.SetActive(!isOpen);
        }



        #endregion

        private void _EndHorizontal()
        {
            // Resets the column count even when no row is open, so after a Line or Label item the
            // next button always starts a new row.
            _elementCount = 0;
            if (_isHorizontal)
            {
                GUILayout.EndHorizontal();
                _isHorizontal = false;
            }
        }

        #region 表示アイテム追加メソッド

        /// <summary>
        /// ボタンを一つ追加します。
        /// </summary>
        /// <param name="buttonName">ボタンの名称</param>
        /// <param name="callback">押下時の処理</param>
        protected uint AddButton(string buttonName, Action callback)
        {
            // IDs are pre-incremented, so the first item gets 1. The returned ID can be passed to
            // _ChangeItemName.
            _debugDictionary.Add(++_debugItemSeq,
                new DebugItem(DebugItem.ItemType.Button, buttonName,
                    (item) => { CallbackUtil.Run(callback); }));

            return _debugItemSeq;
        }

        /// <summary>
        /// 改行を行います
        /// </summary>
        protected uint AddLine()
        {
            // A Line item forces a row break when drawn and has no visible content.
            _debugDictionary.Add(++_debugItemSeq,
                new DebugItem(DebugItem.ItemType.Line, string.Empty,
                    (item) => _EndHorizontal()));

            return _debugItemSeq;
        }

        /// <summary>
        /// テキストを1つ追加します
        /// </summary>
        /// <param name="text">テキスト</param>
        protected uint AddLabel(string text)
        {
            // The callback reads item.ItemName at draw time, so _ChangeItemName also updates the
            // label text.
            _debugDictionary.Add(++_debugItemSeq, 
                new DebugItem(DebugItem.ItemType.Label, text,
                    (item) => { _MakeText(item.ItemName); }));

            return _debugItemSeq;
        }

        protected void AddInputField(string inputFieldName, Action<string> onInput, string initText = "")
        {
            // Uses the field name as the id, so the button looks up the same _textValues key the
            // field stores under.
            AddInputField(inputFieldName, inputFieldName, onInput, initText);
        }

        /// <summary>
        /// テキストフィールドを1つ追加します
        /// </summary>
        /// <param name="inputFieldName"></param>
        protected void AddInputField(string id, string inputFieldName, Action<string> onInput, string initText)
        {
            // Registers two items, the text field and a button with the same caption. When
            // clicked, the button passes the stored text to onInput, or null if nothing is stored
            // under id yet.
            _debugDictionary.Add(++_debugItemSeq,
                new DebugItem(DebugItem.ItemType.InputField, inputFieldName, (item) => { }, initText: initText));
            _debugDictionary.Add(++_debugItemSeq,
                new DebugItem(DebugItem.ItemType.Button, inputFieldName,
                    (item) =>
                    {
                        string defValue = null;
                        if (_textValues.Contains(id))
                        {
                            defValue = _textValues[id].ToString();
                        }
                        
                        if (onInput != null)
                        {
                            onInput(defValue);
                        }
                    }));
        }

        protected void AddInputDoubleField(string inputFieldName, Action<string, string> onInput)
        {
            // Registers two fields named with the suffixes 0 and 1, plus one button. For a name of
            // Pos the fields store under Pos0 and Pos1, and the button passes both texts to
            // onInput in that order.
            _debugDictionary.Add(++_debugItemSeq,
                new DebugItem(DebugItem.ItemType.InputField, inputFieldName + "0", item => { }));
            _debugDictionary.Add(++_debugItemSeq,
                new DebugItem(DebugItem.ItemType.InputField, inputFieldName + "1", item => { }));
            _debugDictionary.Add(++_debugItemSeq,
                new DebugItem(DebugItem.ItemType.Button, inputFieldName,
                    item =>
                    {
                        onInput(_textValues[inputFieldName + "0"].ToString(),
                            _textValues[inputFieldName + "1"].ToString());
                    }));
        }

        protected void _ChangeItemName(uint seqId, string itemName)
        {
            // Unknown IDs are ignored.
            if (_debugDictionary.ContainsKey(seqId))
            {
                var item = _debugDictionary[seqId];
                item.ChangeItemName(itemName);
           }
        }

        #endregion
    }
}
