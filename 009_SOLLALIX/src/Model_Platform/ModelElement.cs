/*
 * Wraps a platform control object held in fwControl and gives it a type, name and size. The
 * virtual members return neutral defaults (true, null or an empty string) until a subclass
 * overrides them, and Parse builds a T over the same control.
 */
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Model_Platform {
	public class ModelElement {
		public sollalix_MarkupTag atType { get; protected set; }
		public object fwControl { get; set; }
		public virtual string atName { get; set; }
		public virtual double atHeight { get; set; }
		public virtual double atWidth { get; set; }

		public virtual bool RefreshMeasure() { return true; }

		public T Parse<T>() where T : ModelElement { return GearReflection.CreateTypeT<T>(fwControl); }

		public virtual ModelElement GetParent() { return null; }
		public virtual T Parent<T>() where T : ModelElement { return null; }

		public virtual string ActionSource() { return string.Empty; }
		public virtual ModelElement ActionElement() { return null; }
		public ModelElement(object parControl) { fwControl = parControl; }
	}
}
