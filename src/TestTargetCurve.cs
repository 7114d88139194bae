/*
 * Test behaviour that redraws a Bezier curve every 1.5 seconds. Each pass destroys the previous
 * drawer, spawns a new one from the prefab under the start transform and draws toward the goal
 * position.
 */
using UnityEngine;
using System.Collections;

using Mana.GameComponent.Common.UI;

public class TestTargetCurve : MonoBehaviour
{
    [SerializeField] private GameObject _targetCurvePrefab;
    [SerializeField] private Transform _startTransform;
    [SerializeField] private Transform _goalTransform;

    [SerializeField] private BezierCurveDrawer _bezierCurveDrawer;

    public void Start()
    {
        StartCoroutine(DrawCurveCoroutine());
    }

    public void DrawCurve()
    {
        if (_bezierCurveDrawer != null)
        {
            Destroy(_bezierCurveDrawer.gameObject);
        }
        _bezierCurveDrawer = CommonUITools.SpawnPrefab<BezierCurveDrawer>(_targetCurvePrefab, _startTransform);
        _bezierCurveDrawer.StartDraw(_goalTransform.transform.position);
    }

    [ContextMenu("DrawCurve")]
    public void StartDrawCurveCoroutine()
    {
        // Starts a further loop that runs alongside the one started in Start.
        StartCoroutine(DrawCurveCoroutine());
    }

    public IEnumerator DrawCurveCoroutine()
    {
        // The loop never ends on its own; it stops only when the coroutine is stopped or the
        // object is deactivated or destroyed.
        while (true)
        {
            yield return new WaitForSeconds(1.5f);
            DrawCurve();
        }
    }
}
