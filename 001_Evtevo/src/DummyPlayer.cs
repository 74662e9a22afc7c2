/*
 * Moves the object each frame in local x and z from the Horizontal/Vertical input axes.
 */
using UnityEngine;

public class DummyPlayer : MonoBehaviour
{
    [SerializeField]
    private float _speed;

    public void Start()
    {
    }

    public void Update()
    {
        transform.Translate(Input.GetAxis("Horizontal")*Time.deltaTime*_speed, 0, Input.GetAxis("Vertical")*Time.deltaTime*_speed);
    }
}
