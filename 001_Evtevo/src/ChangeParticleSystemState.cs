/*
 * Starts, stops, toggles or clears one particle system, chosen by an inspector setting.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class ChangeParticleSystemState : Action
{
    private enum ParticleSystemState { Start, Stop, Toggle, Clear }

    [SerializeField]
    private ParticleSystemState _state;

    [SerializeField]
    private ParticleSystem _target;

    public override void Trigger()
    {
        // With no target, triggering does nothing.
        if (_target == null)
        {
            return;
        }

        switch (_state)
        {
            // Emission is turned on before Play and off after Stop, so the system starts emitting
            // again on the next Start.
            case ParticleSystemState.Start:
                _target.enableEmission = true;
                _target.Play();
                break;
            case ParticleSystemState.Stop:
                _target.Stop();
                _target.enableEmission = false;
                break;
            // isPlaying picks the branch, so a stopped system starts and a playing one stops.
            case ParticleSystemState.Toggle:
                if (!_target.isPlaying)
                {
                    _target.enableEmission = true;
                    _target.Play();
                }
                else
                {
                    _target.Stop();
                    _target.enableEmission = false;
                }
                break;
            case ParticleSystemState.Clear:
                // Clear removes live particles and leaves the playing state unchanged.
                _target.Clear();
                break;
        }
    }
}
