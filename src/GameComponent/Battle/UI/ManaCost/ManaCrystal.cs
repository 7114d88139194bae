/*
 * Drives one mana crystal's animator and tracks its state. Init applies before the crystal is
 * spawned or after its frame is hidden, Empty after spawning or use, Filled after a refresh, and
 * Highlighted while a cost preview is shown. Each action sets the state first and then plays the
 * animator trigger named after a _Trigger value, passing any completion callback on to
 * AnimatorHandler. CanFillMana, CanUseMana and IsInit let callers choose crystals by that state.
 */
using Mana.Library.Animation;
using System;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.ManaCost
{
  public class ManaCrystal : GameBehaviour
  {
    [SerializeField]
    private GameObject _manaCrystalFrame;
    private ManaCrystal._State _currentState;
    private AnimatorHandler _animatorHandler;

    private void Awake()
    {
      this._animatorHandler = this.GetComponent<AnimatorHandler>();
    }

    public void HighlightPositiveMana()
    {
      this._currentState = ManaCrystal._State.Highlighted;
      this._animatorHandler.Play(ManaCrystal._Trigger.HighlightPositiveMana.ToString(), false);
    }

    public void HighlightNegativeMana()
    {
      this._currentState = ManaCrystal._State.Highlighted;
      this._animatorHandler.Play(ManaCrystal._Trigger.HighlightNegativeMana.ToString(), false);
    }

    /// <summary>
    /// Only a highlighted crystal goes back to Filled. An empty crystal is left alone, so removing
    /// a preview never refills it.
    /// </summary>
    public void LowlightMana()
    {
      switch (this._currentState)
      {
        case ManaCrystal._State.Highlighted:
          this._currentState = ManaCrystal._State.Filled;
          this._animatorHandler.Play(ManaCrystal._Trigger.ResetMana.ToString(), false);
          break;
      }
    }

    public void UseMana(Action<ManaCrystal> completeCallBack)
    {
      this._currentState = ManaCrystal._State.Empty;
      // The callback receives this crystal, so a caller waiting on several crystals can tell which
      // one finished.
      this._animatorHandler.Play(ManaCrystal._Trigger.UseMana.ToString(), (Action) (() => completeCallBack(this)), false);
    }

    public void RefreshMana(Action<ManaCrystal> completeCallBack)
    {
      this._currentState = ManaCrystal._State.Filled;
      this._animatorHandler.Play(ManaCrystal._Trigger.ResetMana.ToString(), (Action) (() => completeCallBack(this)), false);
    }

    public void SpawnMana(Action completeCallBack)
    {
      this._currentState = ManaCrystal._State.Empty;
      this._animatorHandler.Play(ManaCrystal._Trigger.AddManaBase.ToString(), (Action) (() =>
      {
        this._manaCrystalFrame.SetActive(true);
        completeCallBack();
      }), false);
    }

    /// <summary>
    /// Replays the reset animation and shows the frame without changing the tracked state.
    /// </summary>
    public void DispManaFrame(Action completeCallBack)
    {
      this._animatorHandler.Play(ManaCrystal._Trigger.ResetMana.ToString(), (Action) (() =>
      {
        this._manaCrystalFrame.SetActive(true);
        completeCallBack();
      }), false);
    }

    public void HideManaFrame()
    {
      this._currentState = ManaCrystal._State.Init;
      this._animatorHandler.Play(ManaCrystal._Trigger.Default.ToString(), (Action) (() => { }), false);
      // The frame is hidden at once, not after the Default animation.
      this._manaCrystalFrame.SetActive(false);
    }

    public bool CanFillMana()
    {
      return this._currentState == ManaCrystal._State.Empty;
    }

    public bool CanUseMana()
    {
      // A highlighted crystal still counts as usable, as a filled one does.
      if (this._currentState != ManaCrystal._State.Filled)
        return this._currentState == ManaCrystal._State.Highlighted;
      return true;
    }

    public bool IsInit()
    {
      return this._currentState == ManaCrystal._State.Init;
    }

    /// <summary>
    /// Member names are used as animator trigger strings through ToString, so renaming a member
    /// also changes the trigger it plays.
    /// </summary>
    private enum _Trigger
    {
      Default,
      AddManaBase,
      ResetMana,
      UseMana,
      HighlightPositiveMana,
      HighlightNegativeMana,
    }

    public enum _State
    {
      Init,
      Empty,
      Filled,
      Highlighted,
    }
  }
}
