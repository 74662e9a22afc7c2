/*
 * Highlights the TargetHighlightable this object points at while Trigger keeps being called. At
 * most every 0.1 s it casts a ray forward up to HighlightDistance. It highlights the first
 * highlightable hit that is not _ignoreTargets and unhighlights the previous target. Each hit
 * restarts a 0.15 s timer, so the highlight ends about 0.15 s after hits stop.
 */
using System.Collections;
using System.Linq;
using Evtevo.TriggerSystem;
using UnityEngine;

public class TargetHighlight : Action
{
    [SerializeField]
    private float _highlightDistance = 20;

    public float HighlightDistance
    {
        get { return _highlightDistance; }
        set { _highlightDistance = value; }
    }

    [SerializeField]
    private TargetHighlightable _ignoreTargets;

    private TargetHighlightable _lastHighlightTarget = null;

    private float _lastRaycastTime;

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1,0.5f, 0);
        Gizmos.DrawWireSphere(transform.position, HighlightDistance);

        Gizmos.color = new Color(0.5f, 0.5f, 1);
        var forwardRay = transform.forward * HighlightDistance;
        Gizmos.DrawRay(transform.position, forwardRay);

        float byHowMuchItGetsSmaller = 4;

        float arrowBorder = 20;

        // The arrowhead is two 4-unit rays at 180 ± 20 degrees from the ray direction, drawn from
        // its tip.
        var hitAarrow = (Quaternion.LookRotation(forwardRay) * Quaternion.Euler(0, 180 + arrowBorder, 0)) * new Vector3(0, 0, 1);
        var hitAarrow2 = (Quaternion.LookRotation(forwardRay) * Quaternion.Euler(0, 180 - arrowBorder, 0)) * new Vector3(0, 0, 1);

        Gizmos.DrawRay(transform.position + forwardRay, hitAarrow * byHowMuchItGetsSmaller);
        Gizmos.DrawRay(transform.position + forwardRay, hitAarrow2 * byHowMuchItGetsSmaller);
    }

    public override void Trigger()
    {
        // Raycasts are throttled to one per 0.1 s; calls in between do nothing.
        if (Time.time - _lastRaycastTime > 0.1f)
        {
            _lastRaycastTime = Time.time;

            // Takes the first result in the order RaycastAll returns, which is not necessarily the
            // nearest hit.
            var target = Physics.RaycastAll(transform.position, transform.forward, HighlightDistance).Select(h => h.collider.GetComponent<TargetHighlightable>()).FirstOrDefault((o) => o != null && o != _ignoreTargets);

            if (target != null)
            {
                if (_lastHighlightTarget != target)
                {
                    target.Highlight(true);
                }

                if (_lastHighlightTarget != null && _lastHighlightTarget != target)
                {
                    _lastHighlightTarget.Highlight(false);
                }

                _lastHighlightTarget = target;

                // Stopping by name only affects coroutines started by name, so this pair restarts
                // the 0.15 s timeout on every hit.
                StopCoroutine("StopHighlight");
                StartCoroutine("StopHighlight");
            }
        }
    }

    IEnumerator StopHighlight()
    {
        yield return new WaitForSeconds(0.15f);

        // A null check, since the target may already have been cleared.
        if (_lastHighlightTarget != null)
        {
            _lastHighlightTarget.Highlight(false);
            _lastHighlightTarget = null;
        }
    }
}
