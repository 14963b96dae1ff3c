using System.Collections;

/// <summary>The marksman's state ("casino:luckyOpen" / its info): whether the marksman can be called now.</summary>
public class MarksmanData
{
    public bool CanMarksmanOpen;

    public void Decode(Hashtable data)
    {
        CanMarksmanOpen = Utils.TryParseLong(data, "can_open", 0) != 0;
    }
}
