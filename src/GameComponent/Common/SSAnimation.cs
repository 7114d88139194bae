/*
 * Plays a named animation on a root that SetAnimationRoot must set first, and keeps IsBusy true
 * until it ends. Each Play replaces the end callback, which clears IsBusy, hides the object, runs
 * the caller's callback, and destroys the object when isDestroy is set.
 */
using System;
using UnityEngine;

namespace Mana.GameComponent.Common
{
	public class SSAnimation : GameBehaviour
    {
	    public bool IsBusy { get; private set; }

		private Script_SpriteStudio_PartsRoot _ssRoot;

		public void SetAnimationRoot(Script_SpriteStudio_PartsRoot ssRoot)
		{
			_ssRoot = ssRoot;
		}

		public void Play(string animationName, Action callback, bool isDestroy = true, bool isLoop = false)
		{
			IsBusy = true;

            //再生状態かも知れないので非アクティブチェックなし
            CachedGameObject.SetActive(true);

            //endの関数を定義
			_ssRoot.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd((GameObject gameObject) =>
			{				
				IsBusy = false;
                CachedGameObject.SetActive(false);
                Mana.Library.CallbackUtil.Run(callback);

				if (isDestroy) {
					// Destroy runs after the callback, so the callback still finds the object,
					// though inactive.
					Destroy(CachedGameObject);
				}
				return true;
			});

			var animationNumber = _ssRoot.AnimationGetIndexNo(animationName);
			var loopCount = isLoop ? -1 : 1;
			_ssRoot.AnimationPlay(animationNumber, loopCount);
		}
	}
}
