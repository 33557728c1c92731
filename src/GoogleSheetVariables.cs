/*
 * Loads the balance values on first use: reading Instance runs the constructor once, which reads
 * four sheets of the "balance" book through LANRIDORCloud.ReadSheet and keeps the first row of
 * each in a public field.
 */
using UnityEngine;

/// <summary>
/// The balance values, read once from the balance book: one sheet per class, named as the class.
/// </summary>
public class GoogleSheetVariables
{
    private static GoogleSheetVariables _instance;

    public static GoogleSheetVariables Instance
    {
        get { return _instance ?? (_instance = new GoogleSheetVariables()); }
    }

    public const string bookId = "balance";

    public GoogleSheetCharacterDefault _googleSheetCharacterDefault;
    public GoogleSheetShopItems _googleSheetShopItems;
    public GoogleSheetShopCharacter _googleSheetShopCharacter;
    public GoogleSheetCardValues _googleSheetCardValues;

    private GoogleSheetVariables()
    {
        // Each sheet name is its row class's name. Row 0 is the one kept and any later rows are
        // dropped.
        _googleSheetCharacterDefault = LANRIDORCloud.ReadSheet<GoogleSheetCharacterDefault>(bookId, "GoogleSheetCharacterDefault")[0];
        _googleSheetShopItems = LANRIDORCloud.ReadSheet<GoogleSheetShopItems>(bookId, "GoogleSheetShopItems")[0];
        _googleSheetShopCharacter = LANRIDORCloud.ReadSheet<GoogleSheetShopCharacter>(bookId, "GoogleSheetShopCharacter")[0];
        _googleSheetCardValues = LANRIDORCloud.ReadSheet<GoogleSheetCardValues>(bookId, "GoogleSheetCardValues")[0];
    }
}
