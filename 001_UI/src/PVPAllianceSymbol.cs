using UnityEngine;

/// <summary>
/// An alliance's emblem on the map, drawn as a mesh sprite from the alliance's symbol code.
/// </summary>
public class PVPAllianceSymbol : MonoBehaviour
{
    public UISpriteMesh symbol;

    public long SymbolCode { get; private set; }

    public void SetSymbols(long symbolCode)
    {
        SymbolCode = symbolCode;
        symbol.spriteName = "alliance_symbol_" + symbolCode;
    }
}
