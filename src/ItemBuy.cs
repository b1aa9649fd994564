/*
 * Drives a two-step purchase dialog, quantity first and then confirmation. ShowItemBuy must run
 * first to set the item type and the maximum count. The plus and minus buttons wrap the count
 * inside 1..countMax, and OnOk shows the confirmation. OnBuy asks GameManager whether the total
 * price is affordable before buying.
 */
using UnityEngine;

public class ItemBuy : MonoBehaviour {

	//アイテムのタイプ
	private int type;
	//個数
	private int count;
	//個数のMax(残りポイントによって計算)
	private int countMax;
	//UI
	[SerializeField] private UILabel itemNameLB;
    [SerializeField] private UILabel mathLB;
	[SerializeField] private UILabel confLB;
	[SerializeField] private GameObject countConfirm;
	[SerializeField] private GameObject countUI;
	[SerializeField] private GameObject confirmUI;
	[SerializeField] private GameObject failedUI;
	//アイテム名
	[SerializeField] private string[] itemName;
	//アイテムの値段
	[SerializeField] private int[] itemValue;
    //ボタン
    [SerializeField] private UIButton minusBtn;
    [SerializeField] private UIButton plusBtn;
	
	public void ShowItemBuy(int itemType,int max){
		
		countConfirm.SetActive( true );
		
		countUI.SetActive( true );
		confirmUI.SetActive( false );
		failedUI.SetActive( false );
		
		type = itemType;
		itemNameLB.text = itemName[type];
		
		count = 1;
		countMax = max;
		Math();
	}
	
	//-ボタン
	public void OnMinus(){
		count--;
		Math();
	}
	
	//+ボタン
	public void OnPlus(){
		count++;
		Math();
	}
	
	private void Math(){
        // The count wraps around: minus at 1 gives 0, which becomes countMax, and plus at countMax
        // 3 gives 4, which becomes 1.
        if (count == 0)
        {

            count = countMax;
        }
        else if (count > countMax)
        {

            count = 1;
        }
		// The total is unit price times count; for example, value 50 and count 3 shows 150pt.
		mathLB.text = string.Format("{0}个\n需要点数{1}pt  ",count,itemValue[type]*count);

	}
	
	//OKボタン
	public void OnOk(){
		countUI.SetActive( false );
		confirmUI.SetActive( true );
		confLB.text = string.Format("{0} {1}个\n消费点数{2}pt  ",itemName[type],count,itemValue[type]*count);
	}
	
	//個数選択の表示に戻す
	public void OnBack(){
		countUI.SetActive( true );
		confirmUI.SetActive( false );
	}
	
	//購入ボタン
	public void OnBuy(){
        if (GameManager.Instance.ConfirmPoint(itemValue[type]*count))
        {
			
            // Types 0 to 2 map to the hint, time cure and time max purchases, and any other type
            // buys nothing.
            switch (type)
            {
                case 0:
                    
                    GameManager.Instance.buyHintItem(itemValue[type]*count,count);
                    break;
				
                case 1:
                GameManager.Instance.buyTimeItemCure(itemValue[type]* count, count);
                    break;
				
                case 2:

                GameManager.Instance.buyTimeItemMax(itemValue[type] * count,count);
				
                    break;
            }
        }
        else
        {
			
			// When points are short, the whole count and confirm panel is hidden and only the
			// failed panel shows.
			countConfirm.SetActive( false );
			failedUI.SetActive( true );
			
        }
		
		
	}
}
