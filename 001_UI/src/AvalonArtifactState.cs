/// <summary>
/// Where an avalon artifact stands for the player, from not yet generated through crafting and
/// activation to completed.
/// </summary>
public enum AvalonArtifactState
{
    NotGenerated,
    TipLearn,
    Craft,
    Crafting,
    Compose,
    Activation,
    Defuse,
    Completed,
}
