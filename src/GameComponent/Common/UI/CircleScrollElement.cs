/*
 * Places one item on a circle in the local XZ plane and animates it between angular slots.
 * Initialize stores the circle and the slot spacing, then places the item. Move turns a degree
 * into a position and a depth-based scale. AutoMove starts a coroutine that steps _currentDegree
 * by deltaTime times speed until it reaches the next slot, the previous slot or back to
 * _previousDegree. Each coroutine reports through the start and finish subjects, so a parent can
 * tell when every element has settled.
 */
using System;


using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Common.UI {
  public class CircleScrollElement : GameBehaviour {
    private readonly ISubject<CircleScrollElement> _moveStartedSubject = new Subject<CircleScrollElement>();

    private readonly ISubject<CircleScrollElement> _moveFinishedSubject = new Subject<CircleScrollElement>();

    //内部座標
    public float _currentDegree;

    /// <summary>
    /// The slot angle the element last rested at. The Right and Left coroutines shift it by one
    /// interval only when they finish, and Move calls made during a drag leave it unchanged.
    /// </summary>
    public float _previousDegree;

    private Vector3 _centerAxis;

    private float _radius;

    private float _degreeInterval;

    private float _maxScale = 1.0f;

    private float _minScale = 0.4f;

    public IObservable<CircleScrollElement> MoveStartedAsObservable {
      get { return this._moveStartedSubject; }
    }

    public IObservable<CircleScrollElement> MoveFinishedAsObservable {
      get { return this._moveFinishedSubject; }
    }

    public void Initialize(Vector3 center, float initialAngle, float radius, float degreeInterval) {
      this._centerAxis = center;
      this._currentDegree = initialAngle;
      this._radius = radius;
      this._previousDegree = this._currentDegree;
      this._degreeInterval = degreeInterval;

      this.Move(this._currentDegree);
    }

    /// <summary>
    /// Start is published before any coroutine runs. A direction other than Right, Left or Back
    /// starts no coroutine, so that call never publishes a finish.
    /// </summary>
    public void AutoMove(MoveDirection moveDirection, float moveSpeed) {
      this._moveStartedSubject.OnNext(this);

      if(moveDirection == MoveDirection.Right) {
        this.StartCoroutine(this._AutoMoveRight(moveSpeed));
      } else if(moveDirection == MoveDirection.Left) {
        this.StartCoroutine(this._AutoMoveLeft(moveSpeed));
      } else if(moveDirection == MoveDirection.Back) {
        this.StartCoroutine(this._AutoMoveBack(moveSpeed));
      } else {}
    }

    private System.Collections.IEnumerator _AutoMoveRight(float moveSpeed) {
      this._AdjustDegree();

      // Counts down toward one interval below the resting slot. For example, with previous 90,
      // interval 90 and speed 800, each frame subtracts 800 times deltaTime until current reaches
      // 0, where the clamp stops any overshoot.
      while(this._currentDegree > this._previousDegree - this._degreeInterval) {
        this._currentDegree -= Time.deltaTime * moveSpeed;

        if(this._currentDegree < this._previousDegree - this._degreeInterval) {
          this._currentDegree = this._previousDegree - this._degreeInterval;
        }

        //オブジェクトの移動処理
        this.Move(this._currentDegree);
        yield return null;
      }

      this._previousDegree -= this._degreeInterval;
      this._moveFinishedSubject.OnNext(this);
    }

    private System.Collections.IEnumerator _AutoMoveLeft(float moveSpeed) {
      this._AdjustDegree();

      while(this._currentDegree < this._previousDegree + this._degreeInterval) {
        this._currentDegree += Time.deltaTime * moveSpeed;

        if(this._currentDegree > this._previousDegree + this._degreeInterval) {
          this._currentDegree = this._previousDegree + this._degreeInterval;
        }

        //オブジェクトの移動処理
        this.Move(this._currentDegree);
        yield return null;
      }

      this._previousDegree += this._degreeInterval;
      this._moveFinishedSubject.OnNext(this);
    }

    private System.Collections.IEnumerator _AutoMoveBack(float moveSpeed) {
      this._AdjustDegree();

      // Returns to the resting slot from whichever side the drag left the element on.
      if(this._currentDegree > this._previousDegree) {
        while(this._currentDegree > this._previousDegree) {
          this._currentDegree -= Time.deltaTime * moveSpeed;

          if(this._currentDegree < this._previousDegree) {
            this._currentDegree = this._previousDegree;
          }

          //オブジェクトの移動処理
          this.Move(this._currentDegree);
          yield return null;
        }
      } else {
        while(this._currentDegree < this._previousDegree) {
          this._currentDegree += Time.deltaTime * moveSpeed;

          if(this._currentDegree > this._previousDegree) {
            this._currentDegree = this._previousDegree;
          }

          //オブジェクトの移動処理
          this.Move(this._currentDegree);
          yield return null;
        }
      }

      this._moveFinishedSubject.OnNext(this);
    }

    public void Move(float degree) {
      this._currentDegree = degree;

      // Degrees to radians. At 0 degrees the item lies on +x from the centre, and at 90 degrees it
      // lies on +z.
      float angle = Mathf.PI / 180 * degree;

      Vector3 pos = new Vector3(
          this._centerAxis.x + this._radius * Mathf.Cos(angle),
          0,
          this._centerAxis.z + this._radius * Mathf.Sin(angle));

      this.CachedTransform.localPosition = pos;

      // A linear map from z to scale. With max 1, min 0.4, radius 200 and a centre at z 0, z = 200
      // gives 0.0015 * 200 + 0.7 = 1.0 and z = -200 gives 0.4, so items toward +z are larger.
      float kMin = (this._maxScale - this._minScale) / 2 / this._radius;
      float kMax = (this._maxScale + this._minScale) / 2;
      float val = (kMin * this.CachedTransform.localPosition.z) + kMax;

      this.CachedTransform.localScale = Vector3.one * val;
    }

    /// <summary>
    /// Wraps both angles into 0..360 with a single step of 360. It then picks 0 or 360 for a
    /// resting slot on the seam so it lies on the same side as the current angle. For example,
    /// previous 0 with current 350 becomes previous 360, so a Back move travels 10 degrees instead
    /// of 350.
    /// </summary>
    private void _AdjustDegree() {
      if(this._previousDegree > 360) {
        this._previousDegree -= 360;
      }

      if(this._currentDegree > 360) {
        this._currentDegree -= 360;
      }

      if(this._previousDegree < 0) {
        this._previousDegree += 360;
      }

      if(this._currentDegree < 0) {
        this._currentDegree += 360;
      }

      if(this._previousDegree == 0 && this._currentDegree > 180) {
        this._previousDegree = 360;
      }

      if(this._previousDegree == 360 && this._currentDegree < 180) {
        this._previousDegree = 0;
      }
    }
  }
}
