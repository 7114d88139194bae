/*
 * Inspector attributes that carry a fixed option list for popup-style fields;
 * SortingLayerAttribute fills the list with a hard-coded set of sorting layer names.
 */
using UnityEngine;

/// <summary>
/// エディタ用アトリビュート。
/// </summary>
public class PopupAttribute : PropertyAttribute
{
    public object[] list;

    /// <summary>
    /// コンストラクタ。
    /// </summary>
    /// <param name="list">リスト。</param>
    public PopupAttribute(params object[] list)
    {
        // The params array is stored as given and becomes the popup's option list.
        this.list = list;
    }
}

/// <summary>
/// SortingLayerNameをInspectorでSelectBoxにする
/// </summary>
public class SortingLayerAttribute : PopupAttribute {
    /// <summary>
    /// コンストラクタ。
    /// </summary>
    public SortingLayerAttribute() : base()
    {
        list = new string[] {
            "BG",
            "FillBG",
            "EffectBG",
            "Field",
            "FillField",
            "EffectField",
            "FieldUI",
            "EffectFront",
            "FillFront",
            "OverlayEffect",
            "PopupWindow",
            "EffectWindow"
        };
    }

    public string[] GetSortingLayerNames() {
        // The cast works because the constructor stored a string[], which the object[] field can
        // hold through array covariance.
        return (string[])list;
    }
}
