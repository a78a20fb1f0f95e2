// Stand-in for the store helper (HWManager): opening the rating page only prints.
using UnityEngine;

public partial class HWManager : MonoBehaviour
{
    public void OpenRate()
    {
        Debug.Log("[HWManager] store rating page opened");
    }
}
