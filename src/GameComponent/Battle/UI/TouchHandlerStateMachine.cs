/*
 * Routes touch, back-key and game events to whichever state object is current, selecting states by
 * a key of type T from a map given to the constructor. Transitions go through GoToNextState, which
 * runs the old state's OnExit before switching and the new state's OnEnter after it. The initial
 * state is installed directly, so it never receives OnEnter. Every other public method only
 * forwards its call to the current state.
 */
using System.Collections.Generic;
using Mana.GameComponent.Common.Event;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Battle.UI
{
  /// <summary>
  /// タッチ処理のステートマシン
  /// </summary>
  public class TouchHandlerStateMachine<T>
  {
    private IDictionary<T, TouchHandlerStateBase> _stateMap;

    private T _currentState;

    private TouchHandlerStateBase _currentStateBase;

    public TouchHandlerStateMachine(IDictionary<T, TouchHandlerStateBase> stateMap, T initState)
    {
      _stateMap = stateMap;
      _currentState = initState;
      // The initial key must be present in the map or this lookup throws.
      _currentStateBase = _stateMap[initState];
    }

    /// <summary>
    /// 次のステートに遷移する
    /// </summary>
    /// <param name="nextState">遷移先のステート</param>
    public void GoToNextState(T nextState)
    {
      // Asking for the state that is already current does nothing, so OnExit and OnEnter are not
      // rerun. EqualityComparer<T>.Default compares both value and reference types, including
      // null.
      if (EqualityComparer<T>.Default.Equals(_currentState, nextState))
      {
        return;
      }

      _currentStateBase.OnExit();
      _currentState = nextState;
      // nextState must be a key in the map or the lookup throws.
      _currentStateBase = _stateMap[_currentState];
      _currentStateBase.OnEnter();
    }

    public void OnLongPress(LongPress longPress)
    {
      _currentStateBase.OnLongPress(longPress);
    }

    public void OnDrag(PointerEventData eventData)
    {
      _currentStateBase.OnDrag(eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      _currentStateBase.OnPointerClick(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
      _currentStateBase.OnPointerDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
      _currentStateBase.OnPointerUp(eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
      _currentStateBase.OnPointerEnter(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      _currentStateBase.OnPointerExit(eventData);
    }

    public void OnBackKey()
    {
      _currentStateBase.OnBackKey();
    }

    public void OnTurnEnd()
    {
      _currentStateBase.OnTurnEnd();
    }

    public void OnGameOver()
    {
      _currentStateBase.OnGameOver();
    }

    public void OnCardDetailClosed()
    {
      _currentStateBase.OnCardDetailClosed();
    }

    public void OnApplicationPause(bool pause)
    {
      _currentStateBase.OnApplicationPause(pause);
    }
  }
}
