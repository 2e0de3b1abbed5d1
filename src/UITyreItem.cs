/*
 * One button in the tyre list. It shows a sprite, runs a colour tween while selected, and on click
 * reports its index to the callback given in Initialize.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.UI;

public class UITyreItem : MonoBehaviour
{
    public Image tyreImage;

    public UIColorTween selectedTween;

    private bool isSelected;

    private System.Action<int> selectAction;

    private int tyreIndex;

 

    private void OnDestroy()
    {
        tyreImage.sprite = null;
      
    }
    public void OnSelectTyre()
    {
        SetSelected(true);
        selectAction(tyreIndex);
    }

    public void SetSelected(bool isSel = false)
    {
        isSelected = isSel;
        selectedTween.enabled = isSelected;

        // When the item is deselected, the image is set back to white after the tween is disabled.
        if (!isSelected)
        {
            tyreImage.color = Color.white;
        }
    }

    public void Initialize(Sprite tyreSprite, int tyreIndex, System.Action<int> onSelectAxn)
    {
        selectAction = onSelectAxn;

        this.tyreIndex = tyreIndex;
        tyreImage.sprite = tyreSprite;
    }

  
}
