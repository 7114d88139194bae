/*
 * Routes pointer input on the player's own hand cards through a small state machine. Unity's event
 * system calls the pointer callbacks and the raycast filter on the outer handler, which records
 * the latest PointerEventData and press flags and then forwards the call to the current state
 * object. A state may pick a card with a 2D physics raycast and switch to another state through
 * GoToNextState, whose exit and enter hooks select or deselect cards. The shared fields
 * _currentHandCard and _currentEventData are written by both the handler and the states. Awake
 * must run before any callback, since it fills the state map and sets Default as the starting
 * state.
 */
using Mana.GameComponent.Common.Event;
using Mana.GameComponent.Common.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Battle.UI.Hand
{
  /// <summary>
  /// Because it implements ICanvasRaycastFilter, each state decides whether this object receives a
  /// pointer event at all. Default and the base class accept only points over a hand card, GameOver
  /// accepts none, and Swipe and Gaze accept every point.
  /// </summary>
  public class SelfHandCardTouchHandler :
    MonoBehaviour,
    IPointerUpHandler,
    IEventSystemHandler,
    IPointerDownHandler,
    IPointerClickHandler,
    IDragHandler,
    ICanvasRaycastFilter
  {
    /// <summary>
    /// Card chosen by the last base raycast check or by a state, or null when nothing was hit.
    /// States select and deselect cards through this field.
    /// </summary>
    private SelfHandCard _currentHandCard;
    /// <summary>
    /// Most recent pointer data from any callback. State enter and exit hooks reuse it because they
    /// receive no event of their own.
    /// </summary>
    private PointerEventData _currentEventData;
    /// <summary>
    /// Set by a long press or a drag and cleared on pointer down. While either flag is set, the
    /// click that ends the press is dropped, so a swipe is not also treated as a tap.
    /// </summary>
    private bool _longPressed;
    private bool _dragged;
    private SelfHandCardTouchHandler.StateBase _currentState;
    /// <summary>
    /// Keyed by the byte values of _State. It is filled in Awake and read by GoToNextState.
    /// </summary>
    private IDictionary<byte, SelfHandCardTouchHandler.StateBase> _stateMap;

    public SelfHandCardTouchHandler()
    {
      this._stateMap = (IDictionary<byte, SelfHandCardTouchHandler.StateBase>) new Dictionary<byte, SelfHandCardTouchHandler.StateBase>();
    }

    private void Awake()
    {
      // Every state gets this handler so it can read the shared fields and swap _currentState.
      this._stateMap[(byte) 1] = (SelfHandCardTouchHandler.StateBase) new SelfHandCardTouchHandler.Default(this);
      this._stateMap[(byte) 2] = (SelfHandCardTouchHandler.StateBase) new SelfHandCardTouchHandler.GameOver(this);
      this._stateMap[(byte) 3] = (SelfHandCardTouchHandler.StateBase) new SelfHandCardTouchHandler.Swipe(this);
      this._stateMap[(byte) 4] = (SelfHandCardTouchHandler.StateBase) new SelfHandCardTouchHandler.Gaze(this);
      this._currentState = this._stateMap[(byte) 1];
    }

    /// <summary>
    /// The answer comes from the current state, and the base implementation also updates
    /// _currentHandCard as a side effect of each check.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
      return this._currentState.IsRaycastLocationValid(sp, eventCamera);
    }

    /// <summary>
    /// This is not one of the EventSystem interfaces. It is called directly with a LongPress, and
    /// the PointerEventData carried by the LongPress becomes the current event data.
    /// </summary>
    public void OnLongPress(LongPress longPress)
    {
      this._longPressed = true;
      this._currentEventData = longPress.PointerEventData;
      this._currentState.OnLongPress(longPress);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      if (this._longPressed || this._dragged)
        return;
      this._currentEventData = eventData;
      this._currentState.OnPointerClick(eventData);
    }

    /// <summary>
    /// Starts a new press by clearing the long-press and drag flags that suppress the click.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
      this._longPressed = false;
      this._dragged = false;
      this._currentEventData = eventData;
      this._currentState.OnPointerDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
      this._currentEventData = eventData;
      this._currentState.OnPointerUp(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
      this._dragged = true;
      this._currentEventData = eventData;
      this._currentState.OnDrag(eventData);
    }

    public void OnGameIsOver()
    {
      this._currentState.OnGameOver();
    }

    public void OnCardDetailClosed()
    {
      this._currentState.OnCardDetailClosed();
    }

    private enum _State : byte
    {
      Default = 1,
      GameOver = 2,
      Swipe = 3,
      Gaze = 4,
    }

    /// <summary>
    /// Default behaviour for every state: the raycast filter accepts only points over a hand card,
    /// pointer input is ignored, and the end of the game moves to GameOver.
    /// </summary>
    private abstract class StateBase
    {
      protected SelfHandCardTouchHandler _selfHandCardTouchHandler;
      /// <summary>
      /// Set by each subclass constructor. GoToNextState compares against it to skip transitions to
      /// the same state.
      /// </summary>
      protected SelfHandCardTouchHandler._State _state;

      public StateBase(SelfHandCardTouchHandler selfHandCardTouchHandler)
      {
        this._selfHandCardTouchHandler = selfHandCardTouchHandler;
      }

      /// <summary>
      /// Runs _OnExit on this state, replaces the handler's current state, then runs _OnEnter on
      /// the new one. A request for the state already active is ignored, so its hooks do not rerun.
      /// Example: a long press in Default goes to Swipe, so Default's empty exit runs and then
      /// Swipe._OnEnter re-picks and selects the card under the pointer.
      /// </summary>
      public void GoToNextState(SelfHandCardTouchHandler._State nextState)
      {
        if (this._state == nextState)
          return;
        this._OnExit();
        SelfHandCardTouchHandler.StateBase stateBase = this._selfHandCardTouchHandler._stateMap[(byte) nextState];
        this._selfHandCardTouchHandler._currentState = stateBase;
        stateBase._OnEnter();
      }

      public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
      {
        // The screen point is converted to world space because the hit test uses 2D physics
        // colliders.
        Vector3 wp = eventCamera.ScreenToWorldPoint((Vector3) sp);
        SelfHandCard selfHandCard = this._SearchHitSelfHandCard(wp);
        if ((UnityEngine.Object) selfHandCard != (UnityEngine.Object) null)
        {
          // Keeps the hit card so that a later click or long press on the same press knows which
          // card it concerns.
          this._selfHandCardTouchHandler._currentHandCard = selfHandCard;
          return true;
        }
        this._selfHandCardTouchHandler._currentHandCard = (SelfHandCard) null;
        return false;
      }

      public virtual void OnLongPress(LongPress longPress)
      {
      }

      public virtual void OnDrag(PointerEventData eventData)
      {
      }

      public virtual void OnPointerClick(PointerEventData eventData)
      {
      }

      public virtual void OnPointerDown(PointerEventData eventData)
      {
      }

      public virtual void OnPointerUp(PointerEventData eventData)
      {
      }

      /// <summary>
      /// Because this lives in the base class, any state can be interrupted by the end of the game.
      /// Inside GameOver the call does nothing, because it is a transition to the same state.
      /// </summary>
      public virtual void OnGameOver()
      {
        this.GoToNextState(SelfHandCardTouchHandler._State.GameOver);
      }

      public virtual void OnCardDetailClosed()
      {
      }

      public virtual void OnApplicationPause(bool pause)
      {
      }

      protected virtual void _OnEnter()
      {
      }

      protected virtual void _OnExit()
      {
      }

      /// <summary>
      /// A zero-length ray returns every 2D collider at the point. Among hits that carry a
      /// SelfHandCard, the one with the highest PositionIndex wins, and the earlier hit is kept on
      /// a tie. Example: overlapping cards with indices 2 and 3 return index 3. The result is null
      /// when no card is hit.
      /// </summary>
      protected SelfHandCard _SearchHitSelfHandCard(Vector3 wp)
      {
        SelfHandCard hitCard = (SelfHandCard) null;
        foreach (RaycastHit2D raycastHit2D in Physics2D.RaycastAll((Vector2) wp, Vector2.zero))
        {
          SelfHandCard component = raycastHit2D.collider.gameObject.GetComponent<SelfHandCard>();
          if ((UnityEngine.Object) component != (UnityEngine.Object) null)
          {
            if ((UnityEngine.Object) hitCard == (UnityEngine.Object) null)
              hitCard = component;
            else
              hitCard = hitCard.PositionIndex >= component.PositionIndex ? hitCard : component;
          }
        }
        return hitCard;
      }
    }

    /// <summary>
    /// Idle state. A tap opens Gaze on the card, and a long press or a drag starts Swipe.
    /// </summary>
    private class Default : SelfHandCardTouchHandler.StateBase
    {
      public Default(SelfHandCardTouchHandler selfHandCardTouchHandler)
        : base(selfHandCardTouchHandler)
      {
        this._state = SelfHandCardTouchHandler._State.Default;
      }

      public override void OnLongPress(LongPress longPress)
      {
        this.GoToNextState(SelfHandCardTouchHandler._State.Swipe);
      }

      public override void OnPointerClick(PointerEventData eventData)
      {
        this.GoToNextState(SelfHandCardTouchHandler._State.Gaze);
      }

      public override void OnDrag(PointerEventData eventData)
      {
        this.GoToNextState(SelfHandCardTouchHandler._State.Swipe);
      }
    }

    private class GameOver : SelfHandCardTouchHandler.StateBase
    {
      public GameOver(SelfHandCardTouchHandler selfHandCardTouchHandler)
        : base(selfHandCardTouchHandler)
      {
        this._state = SelfHandCardTouchHandler._State.GameOver;
      }

      /// <summary>
      /// Blocks every pointer event once the game is over.
      /// </summary>
      public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
      {
        return false;
      }

      protected override void _OnEnter()
      {
        base._OnEnter();
        // Only the card that was current when the game ended is told about it.
        if (!((UnityEngine.Object) this._selfHandCardTouchHandler._currentHandCard != (UnityEngine.Object) null))
          return;
        this._selfHandCardTouchHandler._currentHandCard.OnGameIsOver();
      }
    }

    /// <summary>
    /// Active while the finger slides across the hand. Selection follows the card under the pointer
    /// until release.
    /// </summary>
    private class Swipe : SelfHandCardTouchHandler.StateBase
    {
      public Swipe(SelfHandCardTouchHandler selfHandCardTouchHandler)
        : base(selfHandCardTouchHandler)
      {
        this._state = SelfHandCardTouchHandler._State.Swipe;
      }

      /// <summary>
      /// Accepts every point so that drag events keep arriving when the pointer leaves the cards.
      /// Because base is not called, _currentHandCard is not overwritten by hit tests.
      /// </summary>
      public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
      {
        return true;
      }

      /// <summary>
      /// Releasing the pointer ends the swipe, and _OnExit deselects the current card.
      /// </summary>
      public override void OnPointerUp(PointerEventData eventData)
      {
        this.GoToNextState(SelfHandCardTouchHandler._State.Default);
      }

      /// <summary>
      /// If no card is current, nothing happens. While the current card is not moving, a drag over
      /// a different card moves the selection there and skips the drag for that event. Otherwise,
      /// including once the card is moving, the event is passed to the current card's Drag. While
      /// not moving, an event without an enter camera is ignored.
      /// </summary>
      public override void OnDrag(PointerEventData eventData)
      {
        if ((UnityEngine.Object) this._selfHandCardTouchHandler._currentHandCard == (UnityEngine.Object) null)
          return;
        if (!this._selfHandCardTouchHandler._currentHandCard.IsMoving)
        {
          if ((UnityEngine.Object) eventData.enterEventCamera == (UnityEngine.Object) null)
            return;
          Vector3 wp = eventData.enterEventCamera.ScreenToWorldPoint((Vector3) eventData.position);
          SelfHandCard selfHandCard = this._SearchHitSelfHandCard(wp);
          if ((UnityEngine.Object) selfHandCard != (UnityEngine.Object) null && (UnityEngine.Object) this._selfHandCardTouchHandler._currentHandCard != (UnityEngine.Object) selfHandCard)
          {
            this._selfHandCardTouchHandler._currentHandCard.OnDeselect(eventData);
            selfHandCard.OnSelect(eventData);
            this._selfHandCardTouchHandler._currentHandCard = selfHandCard;
            return;
          }
        }
        this._selfHandCardTouchHandler._currentHandCard.Drag(eventData);
      }

      protected override void _OnEnter()
      {
        base._OnEnter();
        PointerEventData currentEventData = this._selfHandCardTouchHandler._currentEventData;
        // Without stored pointer data or a camera, the earlier card is kept and left untouched.
        if (currentEventData == null || (UnityEngine.Object) currentEventData.enterEventCamera == (UnityEngine.Object) null)
          return;
        Vector3 wp = currentEventData.enterEventCamera.ScreenToWorldPoint((Vector3) currentEventData.position);
        // Re-picks the card at the current pointer. The card recorded earlier is deselected
        // whenever the pick differs from it, including no hit, and the new pick, even if null, replaces it.
        SelfHandCard preSelectedCard = this._selfHandCardTouchHandler._currentHandCard;
        SelfHandCard selfHandCard = this._SearchHitSelfHandCard(wp);
        if ((UnityEngine.Object) preSelectedCard != (UnityEngine.Object) null && (UnityEngine.Object) selfHandCard != (UnityEngine.Object) preSelectedCard)
          preSelectedCard.OnDeselect(currentEventData);
        this._selfHandCardTouchHandler._currentHandCard = selfHandCard;
        preSelectedCard = this._selfHandCardTouchHandler._currentHandCard;
        if ((UnityEngine.Object) preSelectedCard == (UnityEngine.Object) null)
          return;
        preSelectedCard.OnSelect(currentEventData);
      }

      /// <summary>
      /// Leaving the swipe, by release or by the end of the game, deselects the card using the last
      /// stored pointer data.
      /// </summary>
      protected override void _OnExit()
      {
        base._OnExit();
        if (!((UnityEngine.Object) this._selfHandCardTouchHandler._currentHandCard != (UnityEngine.Object) null))
          return;
        this._selfHandCardTouchHandler._currentHandCard.OnDeselect(this._selfHandCardTouchHandler._currentEventData);
      }
    }

    /// <summary>
    /// Entered by a tap in Default. The tapped card stays selected until it is tapped again,
    /// another card is tapped, a long press starts a swipe, or the card detail is closed.
    /// </summary>
    private class Gaze : SelfHandCardTouchHandler.StateBase
    {
      public Gaze(SelfHandCardTouchHandler selfHandCardTouchHandler)
        : base(selfHandCardTouchHandler)
      {
        this._state = SelfHandCardTouchHandler._State.Gaze;
      }

      /// <summary>
      /// Accepts every point so that taps anywhere still reach the state. The selected card is not
      /// replaced by hit tests.
      /// </summary>
      public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
      {
        return true;
      }

      public override void OnLongPress(LongPress longPress)
      {
        this.GoToNextState(SelfHandCardTouchHandler._State.Swipe);
      }

      /// <summary>
      /// Taps that hit no card, or a card whose TouchEnabled is false, are ignored. Tapping the
      /// selected card again returns to Default. Tapping another card moves the selection to it and
      /// stays in Gaze.
      /// </summary>
      public override void OnPointerClick(PointerEventData eventData)
      {
        if ((UnityEngine.Object) eventData.enterEventCamera == (UnityEngine.Object) null)
          return;
        Vector3 wp = eventData.enterEventCamera.ScreenToWorldPoint((Vector3) eventData.position);
        SelfHandCard selfHandCard = this._SearchHitSelfHandCard(wp);
        if ((UnityEngine.Object) selfHandCard == (UnityEngine.Object) null || !selfHandCard.TouchEnabled)
          return;
        if ((UnityEngine.Object) this._selfHandCardTouchHandler._currentHandCard == (UnityEngine.Object) selfHandCard)
        {
          // Gaze has no exit hook, so the card is deselected here before the transition.
          selfHandCard.OnDeselect(this._selfHandCardTouchHandler._currentEventData);
          this.GoToNextState(SelfHandCardTouchHandler._State.Default);
        }
        else
        {
          this._selfHandCardTouchHandler._currentHandCard.OnDeselect(eventData);
          selfHandCard.OnSelect(eventData);
          this._selfHandCardTouchHandler._currentHandCard = selfHandCard;
        }
      }

      /// <summary>
      /// Deselects only when both the pointer data and a card exist, but always returns to Default.
      /// </summary>
      public override void OnCardDetailClosed()
      {
        base.OnCardDetailClosed();
        if (this._selfHandCardTouchHandler._currentEventData != null && (UnityEngine.Object) this._selfHandCardTouchHandler._currentHandCard != (UnityEngine.Object) null)
          this._selfHandCardTouchHandler._currentHandCard.OnDeselect(this._selfHandCardTouchHandler._currentEventData);
        this.GoToNextState(SelfHandCardTouchHandler._State.Default);
      }

      protected override void _OnEnter()
      {
        base._OnEnter();
        if (!((UnityEngine.Object) this._selfHandCardTouchHandler._currentHandCard != (UnityEngine.Object) null))
          return;
        // Selects the card the raycast filter remembered for the tap that led here.
        this._selfHandCardTouchHandler._currentHandCard.OnSelect(this._selfHandCardTouchHandler._currentEventData);
      }
    }
  }
}
