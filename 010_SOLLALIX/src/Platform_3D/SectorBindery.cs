/*
 * Holds the group of face models and reorders its children so that their order follows the faces'
 * rack positions. The order of children in a Model3DGroup is the order in which they are drawn.
 * GetFace wraps one child group as a ShapeFace.
 */
using SOLLALIX.Platform_Core;
using System;
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
    public class SectorBindery : Sector3DElement
    {
        private const string Name = "SectorBindery";

        public bool SortModel(RackFace parRcFace)
        {
            bool f = false;
            bool gbLast = false;
            try
            {
                // Each face's position is compared with the rack's last position.
                int nmLast = parRcFace.LastPosition();

                // An empty group needs no sorting and counts as success.
                int liCount = fw3DGroup.Children.Count;
                if (liCount == 0)
                {
                    return true;
                }

                // An empty face array makes arFace[0] throw, and the method then returns false.
                DiceFace[] arFace = parRcFace.ArrayNode();
                // Only the first face decides the mode: whether it is at the rack's last position.
                gbLast = arFace[0].atPosition == nmLast;

                foreach (DiceFace scFace in arFace)
                {
                    // In this mode each face with a position above 0 is moved to the end in turn,
                    // so the faces keep their array order at the end of the list. Example: [A,B,C]
                    // with faces A then B gives [C,A,B].
                    if (gbLast && scFace.atPosition > 0)
                    { // если грань перемещена на последнюю позицию, то ее можно переместить в конец
                        Sector3DElement scModel3D = scFace.scModel3D;
                        if (scModel3D != null)
                        {
                            Model3D fwModel3D = scModel3D.fwModel3D;
                            fw3DGroup.Children.Remove(fwModel3D);
                            fw3DGroup.Children.Add(fwModel3D);
                        }
                    }
                    else if (scFace.atPosition > 0)
                    {
                        Sector3DElement scModel3D = scFace.scModel3D;
                        if (scModel3D != null)
                        {
                            Model3D fwModel3D = scModel3D.fwModel3D;
                            fw3DGroup.Children.Remove(fwModel3D);
                            // Each face is placed just before the faces placed before it, filling
                            // from the end backwards. Example: [A,B,C] with faces A then B gives
                            // [C,B,A].
                            fw3DGroup.Children.Insert(--liCount, fwModel3D);
                        }
                    }
                }
                f = true;
            }
            catch (Exception x)
            {
                GearPlatform.ShowException(x, Name, "SortModel");
            }
            return f;
        }

        public ShapeFace GetFace(int parIndex)
        {
            // A child that is not a Model3DGroup is passed as null.
            return new ShapeFace(this[parIndex] as Model3DGroup);
        }

        internal SectorBindery(Model3DGroup parModel3D) : base(parModel3D) { }
    }
}
