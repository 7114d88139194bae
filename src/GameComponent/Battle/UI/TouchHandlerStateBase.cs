/*
 * Declares every input and game event a touch-handling state can react to. Each handler is an
 * empty virtual method, so a derived state overrides only the events it cares about. The state
 * machine forwards each event to its current state and calls OnExit and OnEnter around a switch.
 */
using Mana.GameComponent.Common.Event;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Battle.UI
{
  /// <summary>
  /// タッチ処理のステートの基底クラス
  /// </summary>
  public abstract class TouchHandlerStateBase
  {
    /// <summary>
    /// Receives the project's LongPress event object rather than PointerEventData, unlike the
    /// pointer handlers below.
    /// </summary>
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

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
    }

    public virtual void OnBackKey()
    {
    }

    public virtual void OnTurnEnd()
    {
    }

    public virtual void OnGameOver()
    {
    }

    public virtual void OnCardDetailClosed()
    {
    }

    public virtual void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// ステートに入った時の処理
    /// </summary>
    public virtual void OnEnter()
    {
    }

    /// <summary>
    /// ステートを抜ける時の処理
    /// </summary>
    public virtual void OnExit()
    {
    }
  }
}
