/*
 * Breaks a wall apart by giving each rendered piece its own random motion. Start gathers every
 * object under _spriteParent that has a MeshRenderer. Trigger then detaches each surviving piece
 * and adds a DisperseSpriteMovement. That component gets one random value per min/max pair:
 * rotation, y, x and z movement, scale and alpha.
 */
using System.Collections.Generic;
using System.Linq;
using Evtevo.TriggerSystem;
using UnityEngine;

public class DestroyableWallDisperseSprites : Action
{
   
    [SerializeField]
    private float _roatationMin = -360;

    [SerializeField]
    private float _roatationMax = 360;

    [SerializeField]
    private float _yMovementMin = -0.5f;

    [SerializeField]
    private float _yMovementMax = -2f;

    [SerializeField]
    private float _xMovementMin = -5f;

    [SerializeField]
    private float _xMovementMax = 5f;

    [SerializeField]
    private float _zMovementMin = -5f;

    [SerializeField]
    private float _zMovementMax = 5f;
    
    [SerializeField]
    private float _scaleMin = -0.8f;

    [SerializeField]
    private float _scaleMax = -1.5f;

    [SerializeField]
    private float _alphaMin = 0.2f;

    [SerializeField]
    private float _alphaMax = 0.8f;

    [SerializeField]
    private GameObject _spriteParent;

    private List<GameObject> _gameObjects;

    void Start ()
    {
        // Collected only once here, so pieces added under the parent after Start are not
        // dispersed.
        _gameObjects = _spriteParent.GetComponentsInChildren<MeshRenderer>().Select(o => o.gameObject).ToList();
    }

    public override void Trigger ()
    {
        foreach (GameObject o in _gameObjects)
        {
            // Pieces destroyed since Start compare equal to null through Unity's object equality
            // and are skipped.
            if (o == null) continue;

            // Clearing the parent keeps the piece's world transform but stops it moving or being
            // destroyed with the wall.
            o.transform.parent = null;
            DisperseSpriteMovement dsMovement = o.AddComponent<DisperseSpriteMovement>();
            dsMovement.Init(Random.Range(_roatationMin, _roatationMax), Random.Range(_yMovementMin, _yMovementMax), Random.Range(_xMovementMin, _xMovementMax), Random.Range(_zMovementMin, _zMovementMax), Random.Range(_scaleMin, _scaleMax), Random.Range(_alphaMin, _alphaMax));
        }
    }
}
