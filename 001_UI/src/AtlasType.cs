/// <summary>
/// The sprite atlas a circle button's icon is in.
/// </summary>
public enum AtlasType
{
    Gui_2,
    Scene_UI
}
