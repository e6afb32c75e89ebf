/*
 * Shows one voucher reward: type 0 shows the gem icon, any other type the energy icon, and a count
 * of 5 is written as "x5".
 */
using UnityEngine;

public class VoucherItem : MonoBehaviour
{
    public GameObject GemIcon;
    public GameObject EnergyIcon;
    public UILabel Quantity;

    public void SetReward(int type, int count)
    {
        if (type == 0)
        {
            GemIcon.SetActive(true);
            EnergyIcon.SetActive(false);
        }
        else
        {
            GemIcon.SetActive(false);
            EnergyIcon.SetActive(true);
        }

        Quantity.text = string.Format("x{0}", count);
    }
}
