/*
 * Passes the end of the credit scroll to the Credits singleton, which then starts its music
 * fade-out.
 */
using UnityEngine;

public class CreditScrollFinished : MonoBehaviour
{
    public void Finish()
    {
        Singleton<Credits>.Instance.StartFadeout();
    }
}
