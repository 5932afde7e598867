using UnityEngine;

//MonoBehaviour class'ından miras alır.
public class PriceUpdater : MonoBehaviour
{

    /*Fiyat Label'ının herbiri elemanı tipinde UILabel[] array'i.
     */
    public UILabel[] labels;
	
    /*
     * Fiyat güncelleme fonksiyonu.
     * Her bir fiyat labelinin ismine bakılır
     * Eğer iapPrices statik değerinde bu key varsa array'e atılmış günlecenecek nesnede bu değeri basar.
     * 
     * */
    public void updatePrice()
    {

        int i;
        for (i = 0; i < labels.Length; i++)
        {
            string itemKey = (labels[i].gameObject.name.Substring(6));

            if (Setting.iapPrices.ContainsKey(itemKey))
            {
                labels[i].text = Setting.iapPrices[itemKey];
            }
        }
    }

    /*
     * updatePrices static methodu
    */
    public static void updatePrices()
    {
        GameObject.Find("PriceUpdater").GetComponent<PriceUpdater>().updatePrice();
    }
}
