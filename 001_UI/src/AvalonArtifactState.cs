/// <summary>
/// What an avalon artifact, emblem, gem or statue panel offers for the entry: activation (its
/// blueprint is not learned yet) or crafting (learned). The screens name the two states
/// differently (NotGenerated/Completed, TipLearn/Craft, Compose/Defuse); those names stand for
/// the same two values.
/// </summary>
public enum AvalonArtifactState
{
    Activation,
    Crafting,
    NotGenerated = Activation,
    TipLearn = Activation,
    Compose = Activation,
    Completed = Crafting,
    Craft = Crafting,
    Defuse = Crafting,
}
