/*
 * Supplies default and current save data as XML-serializable objects and restores state from one.
 */
using Phoenix.Utilities;

namespace Phoenix.Ui
{
  public interface ICustomSaveElements
  {
    IXmlSerializable GetDefaultSaveElements();
    IXmlSerializable GetSaveElements();
    void SetSaveElements(IXmlSerializable saveElementsObject);
  }
}
