// The game's own flying-apart sprite (missing from the first commit), written from DestroyableWallDisperseSprites.
using UnityEngine;

/// <summary>
/// Moves one piece of a broken wall away: it spins about the up axis, drifts, shrinks and fades
/// at the rates given per second, and is destroyed once it has shrunk to nothing or faded out.
/// </summary>
public class DisperseSpriteMovement : MonoBehaviour
{
    private float _rotationSpeed;
    private Vector3 _velocity;
    private float _scaleSpeed;
    private float _alphaSpeed;

    private Vector3 _startScale;
    private float _scale = 1f;
    private Material _material;

    /// <summary>
    /// A negative scale rate shrinks the piece: -1 takes it to nothing in one second.
    /// </summary>
    public void Init(float rotation, float yMovement, float xMovement, float zMovement, float scale, float alpha)
    {
        _rotationSpeed = rotation;
        _velocity = new Vector3(xMovement, yMovement, zMovement);
        _scaleSpeed = scale;
        _alphaSpeed = alpha;
        _startScale = transform.localScale;
        _scale = 1f;
        _material = renderer != null ? renderer.material : null;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        transform.Rotate(0, _rotationSpeed * deltaTime, 0, Space.World);
        transform.position += _velocity * deltaTime;
        _scale += _scaleSpeed * deltaTime;
        transform.localScale = _startScale * Mathf.Max(_scale, 0);

        float alpha = 1f;
        if (_material != null)
        {
            Color color = _material.color;
            color.a = Mathf.Max(color.a - _alphaSpeed * deltaTime, 0);
            _material.color = color;
            alpha = color.a;
        }

        if (_scale <= 0 || alpha <= 0)
        {
            Destroy(gameObject);
        }
    }
}
