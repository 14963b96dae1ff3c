using System.Collections.Generic;

/// <summary>
/// What a RequireComponent shows: the costs of an action (essence, books, artifacts...), each with
/// its amount and item, for the items of a bag.
/// </summary>
public class RequireComponentData : IComponentData
{
    public enum Requirement
    {
        ESSENCE,
        ESSENCE_BOOK,
        AVALON_ARTIFACTS,
        GEM_ESSENCE,
        STATUE_ESSENCE,
    }

    public class RequireElement
    {
        public Requirement requirement;
        public long need;
        public long internalID;
        public bool needExtraStatueEssence;

        public RequireElement(Requirement requirement, long num, long groupId, bool needExtraStatueEssence)
        {
            this.requirement = requirement;
            this.need = num;
            this.internalID = groupId;
            this.needExtraStatueEssence = needExtraStatueEssence;
        }
    }

    public BagType bagType;
    public List<RequireElement> requires;

    public RequireComponentData(BagType bagType, List<RequireElement> requires)
    {
        this.bagType = bagType;
        this.requires = requires;
    }
}
