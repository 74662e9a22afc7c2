/*
 * Shows a save indicator each time a checkpoint is reached: the panel fades in, holds, then fades
 * out and deactivates. Subscriptions to the CheckpointManager and PauseManager events wait until
 * both singletons exist. A true pause-change argument hides the panel at once and cancels any
 * running fade.
 */
using UnityEngine;

public class SaveIndicatorDisplay : MonoBehaviour
{
    [SerializeField]
    private UIPanel _panel;

    [SerializeField]
    private float _fadeTime;

    [SerializeField]
    private float _displayTime;

    private GameObject _gameObject;

    private void OnEnable()
    {
        // Both events are hooked through DelayUntil, which waits until both singletons are
        // non-null.
        this.DelayUntil(() => Singleton<CheckpointManager>.Instance != null && Singleton<PauseManager>.Instance != null, () =>
        {
            Singleton<CheckpointManager>.Instance.CheckpointReached += this.InstanceOnCheckpointReached;
            Singleton<PauseManager>.Instance.PauseChanged += this.InstanceOnPauseChanged;
        });
        this._gameObject = this._panel.gameObject;
    }

    private void OnDisable()
    {
        // Each manager is checked separately, so a missing one does not block unsubscribing from
        // the other.
        if(Singleton<CheckpointManager>.Instance != null)
            Singleton<CheckpointManager>.Instance.CheckpointReached -= this.InstanceOnCheckpointReached;
        if(Singleton<PauseManager>.Instance != null)
            Singleton<PauseManager>.Instance.PauseChanged -= this.InstanceOnPauseChanged;
    }

    private void InstanceOnPauseChanged(bool b)
    {
        // Only a true argument hides the panel; false is ignored.
        if(!b)
            return;

        // Stopping coroutines ends any Show in progress, so it cannot make the panel visible again
        // after this hides it.
        this.StopAllCoroutines();
        this._panel.alpha = 0;
        this._gameObject.SetActive(false);
    }

    private void InstanceOnCheckpointReached()
    {
        this.StartCoroutine(this.Show());
    }

    private System.Collections.IEnumerator Show()
    {
        this._gameObject.SetActive(true);
        this._panel.alpha = 0;
        float time = 0;
        while(time < this._fadeTime)
        {
            // Alpha rises linearly; for example, 0.25 s into a 0.5 s fade gives 0.5. The loop can
            // stop short of 1, so alpha is set to exactly 1 afterwards.
            this._panel.alpha = time / this._fadeTime;
            time += Time.deltaTime;
            yield return null;
        }

        this._panel.alpha = 1;
        // The hold subtracts both fades, so _displayTime covers the whole visible span; for
        // example, 3 s with 0.5 s fades holds for 2 s.
        yield return new WaitForSeconds(this._displayTime - 2 * this._fadeTime);
        time = 0;
        while(time < this._fadeTime)
        {
            this._panel.alpha = 1 - time / this._fadeTime;
            time += Time.deltaTime;
            yield return null;
        }

        this._panel.alpha = 0;
        this._gameObject.SetActive(false);
    }
}
