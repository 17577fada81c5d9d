using UnityEngine;

/// <summary>
/// Shop entry contract: an optional action with icon, labels and colour, plus selection.
/// </summary>
public interface IShopItem
{
    bool HasAction();
    void Action();
    Sprite GetActionIcon();
    string GetActionIconLabel();
    string GetActionDescription();
    string GetActionLabel();
    Color GetActionColor();
    void Select();
    void Unselect();
}
