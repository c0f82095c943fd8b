/*
 * Base wrapper around a platform control object held in fwControl. Its virtual members default to
 * no parent, no action source or element, and a successful RefreshMeasure. Parse<T> hands
 * fwControl to GearReflection.CreateTypeT to build another wrapper type.
 */
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Platform
{
  public class ModelControl
  {
   public sollalix_MarkupTag atType { get; protected set; }

   public object fwControl { get; set; }
   
   public virtual string atName { get; set; }
   
   public virtual double atHeight { get; set; }

   public virtual double atWidth { get; set; }

   public virtual bool RefreshMeasure()
   {
    return true;
   }

   public T Parse<T>() where T : ModelControl => GearReflection.CreateTypeT<T>(fwControl);

   public virtual ModelControl GetParent() => null;

   public virtual T Parent<T>() where T : ModelControl => null;

   public virtual string ActionSource() => string.Empty;

   public virtual ModelControl ActionElement() => null;

   public ModelControl(object parControl)
   {
    fwControl = parControl;
   }
   
   public virtual void Close()
   {
    fwControl = null;
   }
  }
}
