using System.Linq;

using UnityEngine;

/// <summary>
/// Fades and toggles every child renderer tagged "Fade" under _parentToSearchIn. The first
/// renderer's active state stands in for the state of the whole group.
/// </summary>
public class GameObjectActivatorFadeChildsByLayer : FadeBase {
    [SerializeField]
    private GameObject _parentToSearchIn;

    [SerializeField]
    private float _fadeTime = 1f;

    [SerializeField]
    private ToggleType _state;

    private bool _targetState;

    private void Start() {
        // Without the include-inactive flag, children that are inactive at Start are never
        // collected.
        _renderers = _parentToSearchIn.GetComponentsInChildren<Renderer>().Where( o => o.CompareTag( "Fade" ) ).ToArray();
    }

    public override void Trigger( EventData data = null ) {
        if( _renderers.Length == 0 ) {
            return;
        }

        // An empty set was already rejected above, so index 0 is always present here.
        bool state = _renderers[0].gameObject.activeSelf;

        _targetState = ToggleUtility.GetState( _state, state );

        // If the group is already in the requested state, the trigger leaves the running fade and
        // the alphas alone.
        if( _targetState == state ) {
            return;
        }

        // This is a very destructive call as it resets the alpha-value completely,
        // which means a running fade will break the fade's progression and derail
        // it, making it a permanently full alpha  fade, which in most cases
        // is what we want anyways
        for( int index = 0; index < _renderers.Length; index++ ) {
            var renderer = _renderers[index];
            renderer.material.color = new Color( renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, _fromAlpha );
        }

        // Activate the show the object immediately if we are fading on and hide it, once the fading has finished
        if( _targetState ) {
            DoAction();
        }

        _onFinished = OnFinished;

        base.Trigger( data );
    }

    protected override float GetFadeTime() {
        return _fadeTime;
    }

    private void OnFinished() {
        // Activate the show the object immediately if we are fading on and hide it, once the fading has finished
        if( !_targetState ) {
            DoAction();
        }

        _onFinished = null;

        if( _state == ToggleType.INVERSE ) {
            UnityUtils.Swap( ref _fromAlpha, ref _toAlpha );
        }
    }

    /// <summary>
    /// Toggles each renderer's object on its own active state, so objects that disagree with the
    /// first renderer move in opposite directions.
    /// </summary>
    private void DoAction() {
        for( int index = 0; index < _renderers.Length; index++ ) {
            var renderer = _renderers[index];
            var gameObject = renderer.gameObject;
            gameObject.SetActive( ToggleUtility.GetState( _state, gameObject.activeSelf ) );
        }
    }
}
