/*
 * Wraps a Model3DGroup as a container of models. Add and Delete change the group's children
 * directly through each wrapper's fwModel3D, so the group is what gets rendered. The constructors
 * wrap an existing group, put a single geometry into a new group, or make an empty group with a
 * new transform.
 */
using SOLLALIX.Platform_Core;
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
    public class Sector3DElement : Raw3DElement
    {
        private const string Name = "Sector3DElement";

        #region properties
        public Model3D this[int index]
        {
            get { return fw3DGroup.Children[index]; }
        }
        public Model3DGroup fw3DGroup
        {
            get { return fwModel3D as Model3DGroup; }
        }
        public Raw3DGeometry ndGeometry
        { get; private set; }
        #endregion

        #region public
        /// <summary>
        /// Appends to the end of the children, which is also the end of the draw order.
        /// </summary>
        public bool Add(Raw3DGeometry par3DGeometry)
        {
            fw3DGroup.Children.Add(par3DGeometry.fwGeometry3D);
            return true;
        }
        public bool Add(Raw3DElement parElement3D)
        {
            fw3DGroup.Children.Add(parElement3D.fwModel3D);
            return true;
        }

        /// <summary>
        /// Returns true even when the model was not a child.
        /// </summary>
        public bool Delete(Raw3DElement parElement3D)
        {
            fw3DGroup.Children.Remove(parElement3D.fwModel3D);
            return true;
        }

        public bool DeleteAll()
        {
            fw3DGroup.Children.Clear();
            return true;
        }
        #endregion

        /// <summary>
        /// This is the only place ndGeometry is set; the other constructors leave it null.
        /// </summary>
        internal Sector3DElement(GeometryModel3D parGeometry3D) : base(new Model3DGroup())
        {
            fw3DGroup.Children.Add(parGeometry3D);
            ndGeometry = new Raw3DGeometry(parGeometry3D);
        }
        /// <summary>
        /// Adopts the group's existing transform, if it is a Transform3DGroup, and creates none.
        /// </summary>
        public Sector3DElement(Model3DGroup parModel3D) : base(parModel3D) { }
        /// <summary>
        /// Создание контейнера для 3D моделей
        /// </summary>
        public Sector3DElement() : base(new Model3DGroup())
        {
            CreateTransform();
        }

        #region *********** static парсинг fw в gz ******************
        protected static Raw3DElement Parse(Model3D parModel3D)
        {
            return new Raw3DElement(parModel3D);
        }
        protected static Raw3DGeometry Parse(GeometryModel3D parGeometry3D)
        {
            return new Raw3DGeometry(parGeometry3D);
        }
        #endregion
    }
}
