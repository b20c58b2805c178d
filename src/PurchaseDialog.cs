/*
 * Shows the dialog by switching its own GameObject active.
 */
using UnityEngine;

public class PurchaseDialog : MonoBehaviour
{
    public void ShowDialog()
    {
        gameObject.SetActive(true);
    }
}
