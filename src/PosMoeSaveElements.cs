using UnityEngine;


using Phoenix.Ui;
using Phoenix.Utilities;

/// <summary>
/// Holds this game's custom save data for the save system through the ICustomSaveElements
/// interface.
/// </summary>
public class PosMoeSaveElements : ICustomSaveElements
{
    // A singleton is a simple method for allowing globally accessible instances of a class
    private static PosMoeSaveElements posMoeSaveElements;

    public PosMoeSaveElementsObject SaveElements;

    public PosMoeSaveElements()
    {
        SaveElements = new PosMoeSaveElementsObject();
    }

    // Create is a "static" method, meaning that it is called on the class rather than the instance of it.
    // This method is typically how all instances of our class are initialized by other classes.
    public static PosMoeSaveElements Create()
    {
        if (posMoeSaveElements == null)
        {
            posMoeSaveElements = new PosMoeSaveElements();
        }
        return posMoeSaveElements;
    }

    #region Implementation of ICustomSaveElements

    public IXmlSerializable GetDefaultSaveElements()
    {
        // This returns a new object each time, so changes to it do not affect the live
        // SaveElements.
        return new PosMoeSaveElementsObject();
    }

    public IXmlSerializable GetSaveElements()
    {
        return SaveElements;
    }

    public void SetSaveElements(IXmlSerializable saveElementsObject)
    {
        // A missing or null save falls back to defaults, so SaveElements is never null after
        // loading.
        if (saveElementsObject == null)
        {
            SaveElements = new PosMoeSaveElementsObject();
        }
        else
        {
            // The direct cast throws if another type of save object is passed in.
            SaveElements = (PosMoeSaveElementsObject)saveElementsObject;
        }
    }

    #endregion
}
