/// <summary>The part of a tutorial step's NPC group that shows what the NPC says.</summary>
public interface INPCMode
{
    void SeedData(string text);
}
