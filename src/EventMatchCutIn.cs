/*
 * Plays a one-time cut-in for an event. Each Show method puts the event's title texture on the raw
 * image, activates the object and plays an animator state. The object destroys itself when that
 * animation's completion callback fires, so an instance runs only one open or close sequence.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Mana.GameComponent;
using Mana.Framework.GameComponent;
using Mana.Library.Animation;
using Mana.Resource;

public class EventMatchCutIn : GameBehaviour {
	[SerializeField]
	private AnimatorHandler _animatorHandler = null;
	[SerializeField]
	private RawImage _imageTitle = null;

    /// <summary>
    /// 閉じる演出
    /// </summary>
    /// <param name="eventId"></param>
    public void ShowClose(uint eventId, Action endCallback)
    {
        _ReplaceLetterTitle(eventId);
        
        gameObject.SetActive(true);
        // endCallback must not be null. It runs before Destroy, so the caller is notified while
        // this object still exists.
        _animatorHandler.Play("CloseEvent", () => {
            endCallback();
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// 開く演出
    /// </summary>
    /// <param name="eventId"></param>
    public void ShowOpen(uint eventId)
    {
        _ReplaceLetterTitle(eventId);

        gameObject.SetActive(true);
        _animatorHandler.Play("OpenEvent", () => {
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Builds the file name from the event id and loads it from the EventMatch texture group. For
    /// example, event 12 loads obj_letter_title_12.png.
    /// </summary>
    private void _ReplaceLetterTitle(uint eventId)
    {
        //イベント名
        var title = string.Format("obj_letter_title_{0}.png", eventId.ToString());
        _imageTitle.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.EventMatch, title);
    }
}
