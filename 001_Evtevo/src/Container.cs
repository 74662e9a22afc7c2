/*
 * Tracks how many hits a breakable container has left and fires its destroy trigger when that
 * count runs out.
 */
using UnityEngine;

public class Container : MonoBehaviour
{
    [SerializeField] private GameObject _onDestroy;
    [SerializeField] private float _containerHealth_PunchesNeeded = 1f;

    // Use this for initialization
    void Start () {
	
    }
	
    // Update is called once per frame
    void Update () {
	
    }

    public void ReceiveDamage(float damage)
    {
        // The positive check makes this fire once: 1 minus 0.6 twice reaches -0.2 and triggers,
        // and later hits are ignored.
        if (_containerHealth_PunchesNeeded > 0f && (_containerHealth_PunchesNeeded -= damage) <= 0f)
        {
            collider.enabled = false;
            TriggerUtility.Trigger(_onDestroy, this);
        }
    }


}
