/*
 * Singleton that runs back handlers for the Escape key from a stack. Callers push Actions and keep
 * the returned sequence number. In LateUpdate, when both enable flags are on, Escape was released,
 * the stack is not empty and no touch guard is active, it raises a touch guard and runs the top
 * handler, popping it unless it was pushed with popForExecute false. RemoveIfContains takes an
 * entry out by its number from anywhere in the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Mana.Framework;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;

/// <summary>
/// バックキーマネージャー
/// </summary>
/// 
namespace Mana.GameComponent.Common.UI.BackKey
{
    public class BackKeyManager : GameSingleton<BackKeyManager>
    {
        /// <summary>
        /// Pre-incremented on each push, so numbers start at 1 and 0 can stand for no entry.
        /// </summary>
        private uint _currentBackKeyId = 0;

        private Stack<KeyValuePair<uint, object>> _backKeyHandlerStack = new Stack<KeyValuePair<uint, object>>();
        /// <summary>
        /// IDs whose handlers stay on the stack after running; PopBackKey and RemoveIfContains
        /// leave this list unchanged.
        /// </summary>
        private List<uint> _noPopBackKeyIdList = new List<uint>();


        public bool IsBackKeyEnabledByTouchGuard { get; private set; }
        public bool IsBackKeyEnabledByFunction { get; private set; }

        #region Mono Behaviors

        protected override void OnCreated()
        {
            base.OnCreated();

            SetBackKeyEnabledByTouchGuard(true);
            SetBackKeyEnabledByFunction(true);
        }
        #endregion

        #region Public Methods

        private void LateUpdate()
        {
            if (!IsBackKeyEnabledByTouchGuard || !IsBackKeyEnabledByFunction)
            {
                return;
            }

            // GetKeyUp is true only on the frame the key is released, so holding Escape runs one
            // handler.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (!HasBackKey())
                {
                    return;
                }

                if (TouchGuardManager.Instance.IsGuarded)
                {
                    return;
                }

                // The guard goes up before the handler runs and is not cleared here, so later
                // presses return early while IsGuarded stays true.
                TouchGuardManager.Instance.Guard(string.Empty);
                _ExecuteBack();
            }
        }


        /// <summary>
        /// スタック先頭のバックキー処理を実行する
        /// </summary>
        private void _ExecuteBack()
        {
            object handler = null;
            // Peek needs a non-empty stack, which LateUpdate checks first; a no-pop entry stays on
            // top, so the next press runs it again.
            if (_noPopBackKeyIdList.Contains(_backKeyHandlerStack.Peek().Key))
            {
                handler = _backKeyHandlerStack.Peek().Value;
            }
            else
            {
                handler = _backKeyHandlerStack.Pop().Value;
            }
            
            // Values are stored as object; anything that is not an Action is popped or kept
            // without being run.
            if (handler is Action)
            {
                Action backAction = (Action)handler;
                backAction();
            }
        }
            

        #endregion

        /// <summary>
        /// バックキーの有効化、無効化を設定する
        /// </summary>
        /// <param name="isEnabled">有効化を設定する。デフォルトは有効化</param>
        public void SetBackKeyEnabledByFunction(bool isEnabled)
        {
            IsBackKeyEnabledByFunction = isEnabled;
        }

        /// <summary>
        /// バックキーの有効化、無効化を設定する
        /// </summary>
        /// <param name="isEnabled">有効化を設定する。デフォルトは有効化</param>
        public void SetBackKeyEnabledByTouchGuard(bool isEnabled)
        {
            IsBackKeyEnabledByTouchGuard = isEnabled;
        }

        /// <summary>
        /// バックキーの有無を調べる
        /// </summary>
        /// <returns>有のときtrue</returns>
        public bool HasBackKey()
        {
            return _backKeyHandlerStack.Count > 0;
        }

        /// <summary>
        /// キューにバックキー処理を入れる
        /// </summary>
        /// <param name="backKeyAction">実行するアクション</param>
        /// <param name="popForExecute">backKeyActionを実行するときに、バックキースタックからPopするか</param>
        /// <returns>生成したバックキーのシーケンス</returns>
        public uint PushBackKey(Action backKeyAction, bool popForExecute = true)
        {
            // Example: the first push returns 1, the next 2, and 2 is then on top.
            uint newSeq = ++_currentBackKeyId;

            if (!popForExecute)
            {
                _noPopBackKeyIdList.Add(newSeq);
            }            

            _backKeyHandlerStack.Push(new KeyValuePair<uint, object>(newSeq, backKeyAction));
            return newSeq;
        }

        /// <summary>
        /// キューの最後を削除する、バックキーの状態を1つ前に戻す
        /// </summary>
        public void PopBackKey()
        {
            // Removes the top entry without running it; does nothing on an empty stack.
            if (HasBackKey())
            {
                _backKeyHandlerStack.Pop();
            }
        }

        /// <summary>
        /// バックキー処理を全て解除しキューにバックキーの基本処理を入れる
        /// </summary>
        /// <param name="backKeyHandler">実行する処理</param>
        /// <param name="popForExecute">backKeyActionを実行するときに、バックキースタックからPopするか</param>
        /// <returns>生成したバックキーのシーケンス</returns>
        public uint SetBaseBackKey(Action backKeyHandler, bool popForExecute = true)
        {
            // Numbers are not reset, so the new base entry gets the next number after all earlier
            // pushes.
            ClearBackKeyStack();

            uint newSeq = PushBackKey(backKeyHandler, popForExecute);
            return newSeq;
        }

        /// <summary>
        /// キューを空にし、 ベースのBackKeyを生成した状態に戻す
        /// </summary>
        public void ClearBackKeyStack()
        {
            _backKeyHandlerStack.Clear();
            // IDs keep counting on, so a number kept from before the clear matches no newer handler.
            _noPopBackKeyIdList.Clear();
        }

        /// <summary>
        /// 指定されたKeyを持つ要素があったら削除する
        /// </summary>
        /// <param name="backKeySeq"></param>
        /// <returns></returns>
        public uint RemoveIfContains(uint backKeySeq)
        {
            // 0 is never issued, so it means the caller holds no entry.
            if (backKeySeq == 0) 
            {
                return backKeySeq; 
            }

            if (!HasBackKey())
            {
                return backKeySeq;
            }

            // Returning 0 lets the caller store the result back as its held number; an unknown
            // number comes back unchanged.
            if (_backKeyHandlerStack.Peek().Key == backKeySeq)
            {
                _backKeyHandlerStack.Pop();
                return 0;
            }

            // ToList lists the top first: with pushes 1, 2, 3 it gives [3, 2, 1], removing 2
            // leaves [3, 1], and reversing to [1, 3] before pushing rebuilds the stack with 3 on
            // top.
            List<KeyValuePair<uint, object>> list = _backKeyHandlerStack.ToList();
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Key == backKeySeq)
                {
                    list.RemoveAt(i);
                    backKeySeq = 0;
                    break;
                }
            }

            _backKeyHandlerStack.Clear();

            list.Reverse();

            for (int i = 0; i < list.Count; ++i)
            {
                _backKeyHandlerStack.Push(list[i]);
            }

            return backKeySeq;
        }
    }
}
