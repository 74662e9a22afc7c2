using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class RepeatTrigger : global::Evtevo.TriggerSystem.Trigger
{
    [SerializeField]
    private float _repeatTime;

	void Start () {

        StartCoroutine(Repeat());
	}

    /// <summary>
    /// Fires immediately, then again every _repeatTime seconds
    /// for as long as the object lives.
    /// </summary>
    IEnumerator Repeat()
    {
        while (true)
        {
            Run();
            yield return new WaitForSeconds(_repeatTime);
        }
    }
}
