/*
 * Arranges the child CircleScrollElements evenly around a circle and lets the user rotate them by
 * dragging or through AutoMove, with one element held in the centre slot. Initialize collects the
 * children and spaces them 360/count apart starting at 90 degrees. It also wires the observables:
 * a move start sets _isMoving, and the batched finish events of all elements clear it and pick the
 * new centre. During a drag the centre element follows the pointer's x and the others are placed
 * relative to its angle. On drag end a direction is chosen from flick speed or angle, the centre
 * index is updated, and every element is told to AutoMove.
 */
using System;
using System.Linq;

using Mana.Library;

using static Mana.Model.Config;

using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Common.UI {
  public class CircleScrollView : GameBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
    private readonly ISubject<CircleScrollView> _moveStartedSubject = new Subject<CircleScrollView>();

    /// <summary>
    /// Angle of the centre slot. At 90 degrees the element sits at +z from the centre, where
    /// CircleScrollElement gives it its largest scale.
    /// </summary>
    private static float _OFFSET_ANGLE = 90f;

    //詳細ビュー表示用の半径
    [SerializeField]
    private float _radius = 200;

    //円中心
    [SerializeField]
    private Vector3 _centerAxis;

    //移動スピード
    [SerializeField]
    private float _moveSpeed = 800.0f;

    //フリック加速の割合
    [SerializeField]
    private float _flickMoveSpeedCoefficient = 1.2f;

    //フリック判定用の閾値
    [SerializeField]
    private float _fickThreasholdSpeedX = 1000.0f;

    //ドラッグ終了時に左右判定をするための閾値
    [SerializeField]
    private float _angleThreashold = 30.0f;

    //内部座標
    private bool _isMoving = false;

    private bool _canDrag = false;

    private CircleScrollElement[] _circleScrollElements;

    private CircleScrollElement _centerCircleScrollElement;

    private int _centerObjectIndex;

    private MoveDirection _currentMoveDirection;

    private float _currentDegree;

    private Vector2 _totalDraggingDelta;

    private Vector3 _prevDraggingPosition;

    private Vector3 _prevPos;

    public CircleScrollElement CenterCircleScrollElement {
      get {
        return this._centerCircleScrollElement;
      }
    }

    public IObservable<CircleScrollView> MoveStartedAsObservable {
      get { return this._moveStartedSubject; }
    }

    public bool IsMoving {
      get { return this._isMoving; }
    }

    /// <summary>
    /// Slot spacing in degrees, for example 90 with four elements. It depends on the array that
    /// Initialize fills.
    /// </summary>
    private float RotateAngle {
      get { return 360f / this._circleScrollElements.Length; }
    }

    public void Initialize(Action onMoveStart = null, Action onMoveEnd = null) {
      if(onMoveStart == null) { onMoveStart = () => { return; }; }

      if(onMoveEnd == null) { onMoveEnd = () => { return; }; }

      // 表示されてる物を取る
      this._centerObjectIndex = 0;
      // After the reversal of hierarchy order, index 0 becomes the starting centre.
      this._circleScrollElements = this.GetComponentsInChildren<CircleScrollElement>().Reverse().ToArray();

      // 動き関係
      this._circleScrollElements
          .Select((e) => e.MoveFinishedAsObservable)
          .Merge()
          .Buffer(this._circleScrollElements.Length)
          .Subscribe((e) => {
            // Runs once per batch of finish events equal to the element count, which is after
            // every element completes one AutoMove. Only then does it read _centerObjectIndex to
            // choose the new centre and bring it to the front.
            this._isMoving = false;
            this._centerCircleScrollElement = this._circleScrollElements[this._centerObjectIndex];
            this._centerCircleScrollElement.CachedTransform.SetAsLastSibling();
            this._currentMoveDirection = MoveDirection.Undef;

            onMoveEnd();
          })
          .AddTo(this);

      this._moveStartedSubject
          .Subscribe((_) => {
            this._isMoving = true;

            onMoveStart();
          })
          .AddTo(this);

      // スピードの設定
      for(int i = 0; i < this._circleScrollElements.Length ; i++) {
        // Element i starts at 90 + i * RotateAngle, for example 90, 180, 270 and 360 for four
        // elements. Each element also receives RotateAngle as its slot interval.
        CircleScrollElement c = this._circleScrollElements[i];

        if(i == this._centerObjectIndex) {
          this._centerCircleScrollElement = c;
        }

        c.Initialize(
            this._centerAxis,
            CircleScrollView._OFFSET_ANGLE + i * this.RotateAngle,
            this._radius,
            this.RotateAngle);
      }

      // 移動中は毎フレームz座標でレイヤーを並び替える
      this.UpdateAsObservable()
          .SkipUntil(this._moveStartedSubject)
          .TakeUntil(this._centerCircleScrollElement.MoveFinishedAsObservable)
          .Repeat()
          .Subscribe((_) => {
            // This update stream begins on a move start, ends when the element that was centre at
            // Initialize finishes, then repeats. As a result, z-sorting runs only while a move is
            // in progress.
            this._UpdateZOrder();
          })
          .AddTo(this);
    }

    [ContextMenu("Reposition")]

    public void Reposition() {
      // Re-runs Initialize with no-op callbacks, which recollects the children and resets every
      // slot.
      this.Initialize();
    }

    public void OnEnable() {
      // Resumes an interrupted move when the view is re-enabled. With force set, no sound plays.
      // Because the direction matches the stored one, the centre index is not advanced a second
      // time.
      if(this._isMoving) {
        this.AutoMove(this._currentMoveDirection, true);
      }
    }

    // ドラッグ開始

    public void OnBeginDrag(PointerEventData eventData) {
      //Tween中は操作を受け付けない
      this._canDrag = this._isMoving ? false : true;

      // A drag that begins during a move is ignored for its whole length, because OnDrag and
      // OnEndDrag both check _canDrag.
      if(this._canDrag) {
        this._moveStartedSubject.OnNext(this);
      }

      // Zero means there is no previous point yet, so the first OnDrag only records the position.
      this._prevDraggingPosition = Vector3.zero;
    }

    // ドラッグ中
    // depends on: _radius

    public void OnDrag(PointerEventData eventData) {
      if(!this._canDrag) { return; }

      // Saved so OnEndDrag can estimate the pointer speed.
      this._prevPos = eventData.position;

      RectTransform rectTransform = eventData.pointerDrag.transform as RectTransform;
      Vector3 retPos;

      if(RectTransformUtility.ScreenPointToWorldPointInRectangle(
              rectTransform,
              eventData.position,
              eventData.pressEventCamera,
              out retPos)) {
        Vector3 centerPos = this._centerCircleScrollElement.CachedTransform.position;

        // Only the pointer's x change moves the centre element; its y and z movement are ignored.
        if(this._prevDraggingPosition != Vector3.zero) {
          Vector3 delta = retPos - this._prevDraggingPosition;
          centerPos.x += delta.x;
        }

        this._prevDraggingPosition = retPos;
        this._centerCircleScrollElement.CachedTransform.position = centerPos;

        Vector3 localPos = this._centerCircleScrollElement.CachedTransform.localPosition;

        // Clamps x to the circle's width so the square root below stays defined.
        if(localPos.x > this._radius) {
          localPos.x = this._radius;
        } else if(localPos.x < -this._radius) {
          localPos.x = -this._radius;
        }

        this._centerCircleScrollElement.CachedTransform.localPosition = localPos;
      }

      float prevX = this._centerCircleScrollElement.CachedTransform.localPosition.x;
      float y;

      // Recovers the angle from x alone, on the +z half of the circle. With radius 200, x 0 gives
      // y 200 and 90 degrees, x -200 gives 180 and x 200 gives 0. A NaN from rounding is treated
      // as 0.
      if((prevX * prevX) == (this._radius * this._radius)) {
        y = 0;
      } else {
        y = Mathf.Sqrt((this._radius * this._radius) - (prevX * prevX));

        if(Single.IsNaN(y)) {
          y = 0;
        }
      }

      float angle = Mathf.Atan2(y, prevX);
      // Radians to degrees. An angle above 90 means the centre element was dragged toward -x, and
      // that is recorded as Right.
      this._currentDegree = (57.29578f) * angle;
      this._currentMoveDirection = this._currentDegree > CircleScrollView._OFFSET_ANGLE ?
          MoveDirection.Right : MoveDirection.Left;

      // Places the remaining elements starting from the centre element, wrapping the index, each
      // one RotateAngle further round.
      for(int i = 0 ; i < this._circleScrollElements.Length ; i++) {
        int centerIndex = this._centerObjectIndex + i;

        if(centerIndex >= this._circleScrollElements.Length) {
          centerIndex -= this._circleScrollElements.Length;
        }

        CircleScrollElement circleElement = this._circleScrollElements[centerIndex];
        circleElement.Move(this._currentDegree + (i * this.RotateAngle));
      }
    }

    // ドラッグ終了
    // depend on: _circleScrollElements

    public void OnEndDrag(PointerEventData eventData) {
      if(!this._canDrag) { return; }

      bool isFlick = false;

      // Pointer x speed over the last frame, in screen pixels per second, measured from the
      // position saved in OnDrag. For example, 30 px in a 0.016 s frame gives 1875, above the
      // default threshold of 1000, so it counts as a flick.
      float deltaTime = (eventData.position.x - this._prevPos.x) / Time.deltaTime;

      if(System.Math.Abs(deltaTime) > this._fickThreasholdSpeedX) {
        isFlick = true;

        if(deltaTime > 0) {
          this._currentMoveDirection = MoveDirection.Right;
        } else {
          this._currentMoveDirection = MoveDirection.Left;
        }
      }

      // A non-flick ending within the threshold (30 degrees by default) of the centre slot snaps
      // back. Otherwise the centre index moves before the elements start, so the finish handler
      // picks the correct new centre.
      if(!isFlick && Mathf.Abs(this._currentDegree - CircleScrollView._OFFSET_ANGLE) < this._angleThreashold) {
        this._currentMoveDirection = MoveDirection.Back;
      } else if(this._currentMoveDirection == MoveDirection.Right) {
        this._IncrementCenterObjectIndex();
      } else if(this._currentMoveDirection == MoveDirection.Left) {
        this._DecrementCenterObjectIndex();
      }

      if(this._currentMoveDirection != MoveDirection.Back) {
        Mana.GameComponent.Common.Sound.GameAudioManager.Instance.PlaySE(
            Sound.GameAudioManager.BankType.SE_Common,
            "cmn_circlewindow_slide");
      }

      // A flick moves at the base speed times the coefficient, 1.2 by default.
      foreach(CircleScrollElement element in this._circleScrollElements) {
        if(isFlick) {
          element.AutoMove(this._currentMoveDirection, this._moveSpeed * this._flickMoveSpeedCoefficient);
        } else {
          element.AutoMove(this._currentMoveDirection, this._moveSpeed);
        }
      }
    }

    // depends on: _circleScrollElements, _currentMoveDirection

    public void AutoMove(MoveDirection dir, bool force = false) {
      // Without force, a call made during a move is ignored. The slide sound plays only for calls
      // that are not forced.
      if(!force && this._isMoving) { return; }

      bool dirIsSame = true;

      if(force && _currentMoveDirection == dir) { dirIsSame = false; }

      this._currentMoveDirection = dir;

      if(!force) {
        Mana.GameComponent.Common.Sound.GameAudioManager.Instance.PlaySE(
            Sound.GameAudioManager.BankType.SE_Common,
            "cmn_circlewindow_slide");
      }

      this._moveStartedSubject.OnNext(this);

      if(dirIsSame) {
        if(dir == MoveDirection.Right) {
          this._IncrementCenterObjectIndex();
        } else if(dir == MoveDirection.Left) {
          this._DecrementCenterObjectIndex();
        } else {}
      }

      foreach(CircleScrollElement e in this._circleScrollElements) {
        e.AutoMove(dir, this._moveSpeed);
      }
    }

    /// <summary>
    /// Wraps around so that index 0 steps to the last element.
    /// </summary>
    private void _DecrementCenterObjectIndex() {
      this._centerObjectIndex--;

      if(this._centerObjectIndex < 0) {
        this._centerObjectIndex = this._circleScrollElements.Length - 1;
      }
    }

    /// <summary>
    /// Wraps around so that the last element steps back to index 0.
    /// </summary>
    private void _IncrementCenterObjectIndex() {
      this._centerObjectIndex++;

      if(this._centerObjectIndex >= this._circleScrollElements.Length) {
        this._centerObjectIndex = 0;
      }
    }

    /// <summary>
    /// Sorts ascending by z and moves each element to the last sibling in turn, so the element with
    /// the largest z ends last and draws on top in UI order.
    /// </summary>
    private void _UpdateZOrder() {
      this._circleScrollElements
          .OrderBy((c) => c.CachedTransform.localPosition.z)
          .ToList()
          .ForEach((c) => {
            c.CachedTransform.SetAsLastSibling();
          });
    }

    /// <summary>
    /// Maps an angle in degrees to Right near 0 or 360 and to Left near 180. Any other angle gives
    /// Undef.
    /// </summary>
    private MoveDirection GetDirectionFromAngle(float angle) {
      if(angle >= 315f || angle <= 45f) { return MoveDirection.Right; }

      if(angle >= 135f && angle <= 225) { return MoveDirection.Left; }

      return MoveDirection.Undef;
    }
  }
}
