/*
 * A control whose selected state can be read and set.
 */
namespace Phoenix.Ui
{
  public interface ISelectableControl
  {
    bool Selected { get; set; }
  }
}
