/*
 * Holds the shop panel's text labels and raises the inspector-wired OnBuy and OnClose events from
 * its button taps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopPanel : MonoBehaviour
{
    public Text BoxText;
    public Text BuyButtonTopText;
    public Text BuyButtonBottomText;
    public Text CharactersHeaderText;
    public Text ToolsHeaderText;
    public Text ColorsHeaderText;
    public Text AccessoriesHeaderText;
    public Text RestoreButtonText;

    public UnityEvent OnBuy;
    public UnityEvent OnClose;

    public void BuyButtonTap()
    {
        OnBuy.Invoke();
    }

    public void CloseButtonTap()
    {
        OnClose.Invoke();
    }

    public void ApplyLocalizeStrings(Dictionary<string, string> strings)
    {
        // A null table is ignored; otherwise every key read here must exist, or the indexer throws
        // KeyNotFoundException.
        if (strings == null)
        {
            return;
        }

        BoxText.text = strings["box"];
        // Both buy button labels show the same buy-button text.
        BuyButtonTopText.text = strings["buy-button"];
        BuyButtonBottomText.text = strings["buy-button"];
        CharactersHeaderText.text = strings["characters-header"];
        ToolsHeaderText.text = strings["tools-header"];
        ColorsHeaderText.text = strings["colors-header"];
        AccessoriesHeaderText.text = strings["accessories-header"];
        RestoreButtonText.text = strings["restore-button"];
    }
}
