/*
 * Handles a name and gender entry screen. The two gender buttons store 0 or 1 in maleNum and
 * disable whichever button is selected. OnOk switches from the edit panel to the confirm panel,
 * hides the other gender's button and shows both names cut to four characters. OnCancel reverses
 * that using the same maleNum. OnSubmit sends the names and gender to GameManager.
 */
using System;
using UnityEngine;

public class ChangeName : MonoBehaviour
{
    [SerializeField]
    private int maleNum;
    [SerializeField]
    private UIButton maleBtn;
    [SerializeField]
    private UIButton femaleBtn;
    [SerializeField]  
    private UILabel nameLB;
    [SerializeField]
    private UIInput firstInput;
    [SerializeField]
    private UIInput lastInput;
    [SerializeField]
    private GameObject nameChange;
    [SerializeField]
    private GameObject nameConfirm;
    
    // Use this for initialization
    void Start ()
    {
        // Starts in the same button state that ChangeMaleButtons(0) sets.
        maleBtn.isEnabled = false;
    }
        
    /// <summary>
    /// ネーム変更
    /// </summary>
    /// <param name="first"></param>
    /// <param name="last"></param>
    private void ChangeNameLabel(string first,string last)
    {
        // The last name comes before the first; for example, first "Taro" and last "Yama" give
        // "Yama Taro".
        nameLB.text = String.Format("{0} {1}", last, first);
        
        // Each field's default text, label and value are all set, so later reads of label.text
        // return the shortened name.
        firstInput.defaultText=first;
        firstInput.label.text = first;
        firstInput.value = first;
        
        lastInput.defaultText=last;
        lastInput.label.text = last;
        lastInput.value = last;
    }
    
    public void OnMale()
    {
        ChangeMaleButtons(0);
    }

    public void OnFeMale()
    {
        ChangeMaleButtons(1);
    }

    /// <summary>
    /// 0 selects male; any other value counts as female. The selected button is disabled so it
    /// can't be pressed again.
    /// </summary>
    private void ChangeMaleButtons(int num)
    {
        if (num == 0)
        {
            maleBtn.isEnabled = false;
            femaleBtn.isEnabled = true;
        }
        else
        {
            maleBtn.isEnabled = true;
            femaleBtn.isEnabled = false;
        }
        maleNum = num;
    }

    public void OnOk()
    {
        nameChange.SetActive(false);
        nameConfirm.SetActive(true);

        // Only the selected gender's button stays visible on the confirm panel.
        if (maleNum == 0)
        {
            femaleBtn.gameObject.SetActive(false);
        }
        else
        {
            maleBtn.gameObject.SetActive(false);
        }

        string first = firstInput.label.text;
        string last = lastInput.label.text;

        // A name is cut to its first four characters, so "Alexander" becomes "Alex"; shorter names
        // pass through unchanged.
        if (first.Length >= 4)
        {
            first = first.Substring(0, 4);
        }

        if (last.Length >= 4)
        {
            last = last.Substring(0, 4);
        }

        ChangeNameLabel(first, last);
    }

    public void OnConfirm()
    {
        string first = firstInput.label.text;
        string last = lastInput.label.text;
        
        Debug.Log("v1 : "+first);
        Debug.Log("v2 : "+last);
        
        // Applies the same four-character cut as OnOk, but writes it straight back into the input
        // fields.
        if (first.Length >= 4)
        {
            firstInput.label.text = first.Substring(0, 4);
            firstInput.value = first.Substring(0, 4);
        }

        if (last.Length >= 4)
        {
            lastInput.label.text = last.Substring(0, 4);
            lastInput.value = last.Substring(0, 4);
        }
    }

    public void OnCancel()
    {
        if (maleNum == 0)
        {
            femaleBtn.gameObject.SetActive(true);
        }
        else
        {
            maleBtn.gameObject.SetActive(true);
        }
        nameChange.SetActive(true);
        nameConfirm.SetActive(false);
    }

    public void OnSubmit()
    {
        string first = firstInput.label.text;
        string last = lastInput.label.text;
        
        // Submits only when both names are non-empty; otherwise nothing happens.
        if (!String.IsNullOrEmpty(first) && !String.IsNullOrEmpty(last))
        {
            GameManager.Instance.NameChangeInit(first, last, maleNum);
        }
    }
}
