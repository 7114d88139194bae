/*
 * Base MonoBehaviour that caches its game object, transform and RectTransform on first access, so
 * later property reads reuse the stored reference.
 */
using UnityEngine;

namespace Mana.GameComponent
{
  public abstract class GameBehaviour : MonoBehaviour
  {
    private GameObject _gameObject;
    private Transform _transform;
    private RectTransform _rectTransform;

    public GameObject CachedGameObject
    {
      get
      {
        // Unity's overloaded equality also treats a destroyed object as null, so the lookup
        // repeats in that case.
        if ((UnityEngine.Object) this._gameObject == (UnityEngine.Object) null)
          this._gameObject = this.gameObject;
        return this._gameObject;
      }
    }

    public Transform CachedTransform
    {
      get
      {
        if ((UnityEngine.Object) this._transform == (UnityEngine.Object) null)
          this._transform = this.transform;
        return this._transform;
      }
    }

    public RectTransform CachedRectTransform
    {
      get
      {
        // The as cast yields null for a plain Transform; the cache then stays null and the cast
        // repeats on each access.
        if ((UnityEngine.Object) this._rectTransform == (UnityEngine.Object) null)
          this._rectTransform = this.CachedTransform as RectTransform;
        return this._rectTransform;
      }
    }
  }
}
