// The game's own bubble base (missing from the first commit), written from DirectedBubble, RandomBubble, BubbleSource and LoadingManager.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bubble emitted by a BubbleSource. A collider with an active CanDestroyBubbles pops it while it
/// is destroyable; otherwise a dangerous bubble pushes the player off, at most as often as its
/// emitter allows.
/// </summary>
public abstract class Bubble : MonoBehaviour
{
    public enum DestroyReason
    {
        Other,
        OtherSilent,
        SplineEnd
    }

    /// <summary>
    /// The CanDestroyBubbles of each collider met so far (null for none); emptied on level loads,
    /// since the colliders of the old level are gone then.
    /// </summary>
    private static readonly Dictionary<Collider, CanDestroyBubbles> _destroyers = new Dictionary<Collider, CanDestroyBubbles>();

    [SerializeField]
    private bool _dangerous;
    [SerializeField]
    private float _jumpToVelocity = 10f;
    [SerializeField]
    private AnimationCurve _dragForce;
    [SerializeField]
    private GameObject _onPop;

    public BubbleSource Source { get; private set; }
    public BubbleEmitter BaseEmitter { get; private set; }
    public bool IsDestroyable { get; protected set; }
    protected bool SetForDestruction { get; set; }

    protected bool Dangerous
    {
        get { return _dangerous; }
        set { _dangerous = value; }
    }

    protected float JumpToVelocity { get { return _jumpToVelocity; } }
    protected AnimationCurve DragForce { get { return _dragForce; } }

    public static void ClearCaches()
    {
        _destroyers.Clear();
    }

    /// <summary>
    /// The offset is added to the spawn position (the source uses small y steps for draw order).
    /// </summary>
    public void Initialise(BubbleEmitter emitter, BubbleSource source, Vector3 offset)
    {
        BaseEmitter = emitter;
        Source = source;
        transform.position += offset;
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// Pops the bubble once: a second call before it is respawned does nothing.
    /// </summary>
    public void ForceDestruction(DestroyReason reason)
    {
        if (SetForDestruction)
            return;
        SetForDestruction = true;
        if (reason != DestroyReason.OtherSilent)
        {
            TriggerUtility.Trigger(_onPop, this);
        }
        RemoveBubble(reason);
    }

    protected virtual void RemoveBubble(DestroyReason reason)
    {
        Source.Remove(this);
    }

    protected virtual void CollidedWithBeatBuddy()
    {
    }

    /// <summary>
    /// Away from the bubble on the ground plane; false when the player sits at its centre.
    /// </summary>
    protected virtual bool GetPushForceDirection(Vector3 beatBuddyPosition, out Vector3 pushDirection)
    {
        pushDirection = beatBuddyPosition - transform.position;
        pushDirection.y = 0;
        pushDirection = pushDirection.normalized;
        return pushDirection != Vector3.zero;
    }

    protected virtual void BounceOff(Vector3 pushDirection)
    {
        PlayerInteractions.Instance.SetExternalJumpVelocity(pushDirection, JumpToVelocity);
        PlayerInteractions.Instance.AddDragForce(gameObject, DragForce);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (SetForDestruction || Source == null)
            return;

        bool isPlayer = PlayerInteractions.Instance != null && other.gameObject == PlayerInteractions.Instance.Player;
        CanDestroyBubbles destroyer = GetDestroyer(other);
        if (IsDestroyable && destroyer != null && destroyer.Active)
        {
            if (isPlayer)
            {
                CollidedWithBeatBuddy();
            }
            ForceDestruction(DestroyReason.Other);
        }
        else if (isPlayer && Dangerous && BaseEmitter.AllowDamage())
        {
            Vector3 pushDirection;
            if (GetPushForceDirection(other.transform.position, out pushDirection))
            {
                BounceOff(pushDirection);
            }
        }
    }

    private static CanDestroyBubbles GetDestroyer(Collider other)
    {
        CanDestroyBubbles destroyer;
        if (!_destroyers.TryGetValue(other, out destroyer))
        {
            destroyer = other.GetComponent<CanDestroyBubbles>();
            _destroyers.Add(other, destroyer);
        }
        return destroyer;
    }
}
