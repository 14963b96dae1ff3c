using UnityEngine;

/// <summary>
/// An alliance's emblem, drawn from its symbol code (the alliance's "symbol_code").
/// </summary>
public class AllianceSymbol : MonoBehaviour
{
    public UISprite symbol;

    public long SymbolCode { get; private set; }

    public void SetSymbols(long symbolCode)
    {
        SymbolCode = symbolCode;
        symbol.spriteName = "alliance_symbol_" + symbolCode;
    }
}
