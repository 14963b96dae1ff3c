using UnityEngine;

/// <summary>
/// An alliance's emblem, drawn from its symbol code (the alliance's "symbol_code") by the sprite
/// on the same object.
/// </summary>
public class AllianceSymbol : MonoBehaviour
{
    public long SymbolCode { get; private set; }

    public void SetSymbols(long symbolCode)
    {
        SymbolCode = symbolCode;
        GetComponent<UISprite>().spriteName = "alliance_symbol_" + symbolCode;
    }
}
