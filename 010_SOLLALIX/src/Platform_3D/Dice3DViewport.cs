/*
 * Wraps a WPF Viewport3D that shows face models and turns mouse clicks into pixel positions on the
 * clicked face's image. The constructor expects the viewport's first child to be a ModelVisual3D
 * holding a Model3DGroup, which SectorRoot splits into a light group and a bindery group. A click
 * goes from ClickSelectModel to RayHitTest and sets ndCurGeometry, which ndCurrentFace then looks
 * up in sc3DKeyValue; MouseModelPoint turns the hit into image pixels. ViewPortInfo reads camera
 * values or values of the selected model, and MoveCamera passes movement commands to RawCamera.
 */
using System;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using GeometryModel3D = System.Windows.Media.Media3D.GeometryModel3D;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Platform_3D
{
    public class Dice3DViewport : RawElement
    {
        /// <summary>
        /// Used as the source tag in every exception report from this class.
        /// </summary>
        private const string Name = "Dice3DViewport";

        #region properties
        /// <summary>
        /// Builds a new RawVisual3D wrapper around the child visual on each access, so two reads
        /// give two different wrapper objects.
        /// </summary>
        public RawVisual3D this[int index]
        {
            get { return new RawVisual3D(fwViewport.Children[index]); }
        }
        public Viewport3D fwViewport
        {
            get { return fwElement as Viewport3D; }
        }
        /// <summary>
        /// Null when the viewport's camera is not a PerspectiveCamera.
        /// </summary>
        internal PerspectiveCamera fwCamera
        {
            get { return fwViewport.Camera as PerspectiveCamera; }
        }

        /// <summary>
        /// Taken from the camera; MouseModelPoint uses this resolution to scale texture coordinates
        /// into pixels.
        /// </summary>
        public RawPoint atResolution
        { get { return ndCamera.atResolution; } }

        public sollalix_Orientation atOrientation
        { get { return ndCamera.atOrientation; } }

        /// <summary>
        /// Returns the face registered for the selected geometry. It is null if nothing is selected
        /// or the geometry is not a key in sc3DKeyValue, and a lookup error is reported and also
        /// gives null.
        /// </summary>
        public DiceFace ndCurrentFace
        {
            get
            {
                DiceFace gzFace = null;
                try
                {
                    if (ndCurGeometry != null && sc3DKeyValue.ExistKey(ndCurGeometry))
                    {
                        gzFace = sc3DKeyValue[ndCurGeometry];
                    }
                }
                catch (Exception x)
                {
                    GearPlatform.ShowException(x, Name, "ndCurrentFace");
                }
                return gzFace;
            }
        }
        /// <summary>
        /// Set by ClickSelectModel to the last hit geometry and cleared on a miss. It is read by
        /// ndCurrentFace and by the model cases of ViewPortInfo.
        /// </summary>
        protected Raw3DGeometry ndCurGeometry
        { get; set; }
        /// <summary>
        /// //Класс грани по номеру сетки
        /// </summary>
        protected RackFace rcFace
        { get; set; }
        /// <summary>
        /// камера
        /// </summary>
        public RawCamera ndCamera
        { get; private set; }
        /// <summary>
        /// Контейнер для связи gz фасет с fw 3d моделями
        /// </summary>
        public Sector3DKeyValue sc3DKeyValue
        { get; private set; }
        /// <summary>
        /// контейнер переплета
        /// </summary>
        public SectorBindery scBindery
        {
            // Both sector properties read through ndRoot, so they throw once Close has set ndRoot
            // to null.
            get { return ndRoot.scBindery; }
        }
        /// <summary>
        /// контйнер освещения
        /// </summary>
        public SectorLight scLight
        {
            get { return ndRoot.scLight; }
        }

        /// <summary>
        /// Built in the constructor from the model group of the viewport's first child.
        /// </summary>
        SectorRoot ndRoot
        { get; set; }
        #endregion
        /// <summary>
        /// Выбор модели мышкой и определение координат АВС и положения вершин
        /// </summary>
        public RawPoint ClickSelectModel(RawPoint parPoint)
        {
            // This default point is returned on a miss, on a hit with no registered face, and on
            // error.
            RawPoint glPoint = new RawPoint();
            try
            {
                // Cleared first so that a miss leaves no model selected for ndCurrentFace and
                // ViewPortInfo.
                ndCurGeometry = null;
                RawRayHitTest glRayHitTest = RayHitTest(parPoint);
                if (glRayHitTest == null)
                {
                    return glPoint;
                }
                ndCurGeometry = glRayHitTest.ndGeometry;
                // A hit on a geometry with no registered face keeps ndCurGeometry set but returns
                // the default point.
                if (ndCurrentFace == null)
                {
                    return glPoint;
                }
                glPoint = MouseModelPoint(glRayHitTest);

            }
            catch (Exception x)
            {
                GearPlatform.ShowException(x, Name, "ClickSelectModel");
            }
            return glPoint;
        }
        /// <summary>
        /// Преобразование точки на экране в модели
        /// </summary>
        public RawPoint MouseModelPoint(RawRayHitTest parRayHitTest)
        {
            double a, b, c;
            RawPoint glPoint = new RawPoint();
            try
            {
                Point gA, gB, gC; //координаты вершин треугольника на экране
                MeshGeometry3D fwGeometry = parRayHitTest.MeshHit;
                // These are the hit point's barycentric weights within the hit triangle. Mixing
                // the triangle's texture coordinates with them gives the hit position in texture
                // space.
                a = parRayHitTest.VertexWeight1;
                b = parRayHitTest.VertexWeight2;
                c = parRayHitTest.VertexWeight3;

                // A mesh with no texture coordinate for the first hit vertex, for example one with
                // none at all, returns the default point.
                if (parRayHitTest.VertexIndex1 > fwGeometry.TextureCoordinates.Count - 1)
                {
                    return glPoint;
                }

                gA = fwGeometry.TextureCoordinates[parRayHitTest.VertexIndex1];
                gB = fwGeometry.TextureCoordinates[parRayHitTest.VertexIndex2];
                gC = fwGeometry.TextureCoordinates[parRayHitTest.VertexIndex3];

                // Example: weights 0.5, 0.25 and 0.25 with A(0,0), B(1,0) and C(0,1) give (0.25,
                // 0.25). With a resolution of 1024 by 768, the next line turns that into pixel
                // (256, 192).
                Point glView3D = new Point(gA.X * a + gB.X * b + gC.X * c, gA.Y * a + gB.Y * b + gC.Y * c);
                glPoint = new RawPoint(glView3D.X * atResolution.X, glView3D.Y * atResolution.Y);
            }
            catch (Exception x)
            {
                GearPlatform.ShowException(x, Name, "MouseModelPoint");
            }
            return glPoint;
        }

        public RawRayHitTest RayHitTest(RawPoint parPoint)
        {
            // A null result means nothing was hit, and ClickSelectModel treats it as a miss.
            return GearWpf3D.RayTestResult(fwViewport, parPoint);
        }
        /// <summary>
        /// Returns true only when the whole loop completes. sc3DKeyValue is null until Reset runs,
        /// so a call before Reset reports an error and returns false.
        /// </summary>
        public bool ResetRotateY()
        {
            bool f = false;
            try
            {
                // Faces whose rotation axis already has Y equal to 1 are left alone; every other
                // face gets Rotate(0, 1, 0, 0, 0).
                foreach (DiceFace scFace in sc3DKeyValue.ArrayOf<DiceFace>())
                {
                    if (scFace.ndRotate3D.Axis.Y != 1)
                    {
                        scFace.Rotate(0, 1, 0, 0, 0);
                    }
                }
                f = true;
            }
            catch (Exception x)
            {
                GearPlatform.ShowException(x, Name, "ResetRotateY");
            }
            return f;
        }

        /// <summary>
        /// В 2D системе координат (0, 0) являются верхним левым углом. Для 3D – центр
        /// </summary>
        public RawPoint ParseCenter(RawPoint parPoint)
        {
            // Example: in an 800 by 600 viewport, screen point (100, 50) becomes (-300, 250). Y is
            // flipped so that up is positive.
            return new RawPoint(parPoint.X - fwViewport.ActualWidth / 2.0, fwViewport.ActualHeight / 2.0 - parPoint.Y);
        }
        /// <summary>
        /// Registers the viewport under parName so the "SceneAnimate" storyboard from the resources
        /// can target it by that name. A name already in the name scope or a missing resource makes
        /// the call throw, and the method then returns null.
        /// </summary>
        public RawStoryboard LoadAnimation(string parName)
        {
            RawStoryboard f;
            try
            {
                fwViewport.RegisterName(parName, fwViewport);
                f = new RawStoryboard(fwViewport.FindResource("SceneAnimate") as Storyboard);
                f.SetTarget(parName);
            }
            catch (Exception x)
            {
                f = null;
                GearPlatform.ShowException(x, Name, "LoadAnimation");
            }
            return f;
        }
        /// <summary>
        /// Returns the values for the requested item, or null on error.
        /// </summary>
        public double[] ViewPortInfo(sollalix_ViewPort par3DInfo)
        {
            double[] arValue;
            try
            {
                // Pre-sized to four slots for the model, mouse and aspect cases. The camera cases
                // replace it with the array that RawCamera.Info returns.
                arValue = new double[4];
                switch (par3DInfo)
                {
                    case sollalix_ViewPort.CameraPosition:
                        arValue = ndCamera.Info(par3DInfo);
                        break;
                    case sollalix_ViewPort.CameraRotate:
                        arValue = ndCamera.Info(par3DInfo);
                        break;
                    case sollalix_ViewPort.FieldNearFar:
                        arValue = ndCamera.Info(par3DInfo);
                        break;
                    case sollalix_ViewPort.LookDirection:
                        arValue = ndCamera.Info(par3DInfo);
                        break;
                    case sollalix_ViewPort.UpDirection:
                        arValue = ndCamera.Info(par3DInfo);
                        break;

                    case sollalix_ViewPort.ModelPosition:
                        // The model cases need a selected model: with ndCurGeometry null they
                        // throw, and the catch returns null.
                        ndCurGeometry.Position().CopyTo(arValue);
                        break;
                    case sollalix_ViewPort.ModelMove:
                        ndCurGeometry.Translate().CopyTo(arValue);
                        break;
                    case sollalix_ViewPort.ModelScale:
                        ndCurGeometry.Scale().CopyTo(arValue);
                        break;
                    case sollalix_ViewPort.ModelSize:
                        ndCurGeometry.Size().CopyTo(arValue);
                        break;

                    case sollalix_ViewPort.ModelRotate:
                        ndCurGeometry.RotateAxis().CopyTo(arValue);
                        // Slot 3 holds the rotation angle after the three axis values.
                        arValue[3] = ndCurGeometry.RotateAngle();
                        break;
                    case sollalix_ViewPort.Mouse2DPos:
                        GetMousePosition().CopyTo(arValue);
                        break;
                    case sollalix_ViewPort.Mouse3DPos:
                        // The same mouse position as Mouse2DPos, moved into the centered
                        // coordinates of ParseCenter.
                        ParseCenter(GetMousePosition()).CopyTo(arValue);
                        break;
                    case sollalix_ViewPort.ScreenAspect:
                        // Slot 2 is width over height, so 800 and 600 give about 1.333. These are
                        // doubles, so a zero height gives infinity or NaN rather than an
                        // exception.
                        arValue[0] = atWidth;
                        arValue[1] = atHeight;
                        arValue[2] = arValue[0] / arValue[1];
                        break;
                }
            }
            catch (Exception x)
            {
                arValue = null;
                GearPlatform.ShowException(x, Name, "ViewPortInfo", par3DInfo.ToString());
            }
            return arValue;
        }

        #region documentation
        /// <summary>
        /// Maps a camera command to one RawCamera call and returns that call's result, or false on
        /// error. parStep is used only by the step moves.
        /// </summary>
        protected bool MoveCamera(hcCameraMove parCamera, int parStep)
        {
            bool f = false;
            try
            {
                switch (parCamera)
                {
                    case hcCameraMove.CamLeft:
                    case hcCameraMove.CamRight:
                        f = ndCamera.MoveLeftRight(parCamera);
                        break;
                    case hcCameraMove.CamRotateLeft:
                        f = ndCamera.Rotate90(EnumMove90.CCW);
                        break;
                    case hcCameraMove.CamRotateRight:
                        f = ndCamera.Rotate90(EnumMove90.CW);
                        break;
                    case hcCameraMove.ResetCamera:
                    // All three commands return the camera to CamFace0.
                    case hcCameraMove.Back:
                    case hcCameraMove.READ:
                        f = ndCamera.MoveAuto(hcCameraMove.CamFace0);
                        break;
                    case hcCameraMove.CameraMoveVertical:
                        f = ndCamera.MoveByStep(hcCameraMove.HndCamY2, parStep);
                        break;
                    // Zoom and forward both step the camera along HndCamZ2.
                    case hcCameraMove.CameraMoveZoom:
                    case hcCameraMove.CameraMoveForward:
                        f = ndCamera.MoveByStep(hcCameraMove.HndCamZ2, parStep);
                        break;
                    default:
                        // Any other command is routed by the first six characters of its enum
                        // name. A name shorter than six characters makes Substring throw, which is
                        // reported and returns false.
                        string lsCam = parCamera.ToString().Substring(0, 6);
                        if (lsCam.Equals("HndCam"))
                        {
                            f = ndCamera.MoveByStep(parCamera, parStep);
                        }
                        else if (lsCam.Equals("QuaCam"))
                        {
                            f = ndCamera.MoveByQuadrant(parCamera);
                        }
                        else
                        {
                            f = ndCamera.MoveAuto(parCamera);
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                GearPlatform.ShowException(x, Name, "MoveCamera");
            }
            return f;
        }
        #endregion

        #region public
        /// <summary>
        /// Registering a name that is already registered, or adding an animation key that already
        /// exists in the resources, throws, and the method then returns false.
        /// </summary>
        public bool RegisterCamera(RawCamera parCamera)
        {
            bool f = false;
            try
            {//регистрация передвижения камеры
                fwViewport.RegisterName(parCamera.atName, parCamera.fwCamera);
                fwViewport.Resources.Add(parCamera.ndAnime.atName, parCamera.ndAnime.fwStoryboard);
                f = true;
            }
            catch (Exception x)
            {
                GearPlatform.ShowException(x, Name, "RegisterCamera");
            }
            return f;
        }
        /// <summary>
        /// Удаление меша моделей и загрузка новых
        /// </summary>
        public void Reset()
        {
            try
            {
                // Empties the bindery group and puts in a new, empty key map. Within this class
                // sc3DKeyValue is assigned only here, so ndCurrentFace and ResetRotateY need Reset
                // to have run; afterwards ndCurrentFace returns null until faces are registered
                // again.
                scBindery.DeleteAll();
                sc3DKeyValue = new Sector3DKeyValue();
            }
            catch (Exception x)
            {
                GearPlatform.ShowException(x, Name, "Reset");
            }
        }
        #endregion

        /// <summary>
        /// Parses the node's XAML content into a Viewport3D and passes it on with the given name.
        /// </summary>
        public Dice3DViewport(NodeInterface parElement, string parName) : this(GearWpfMarkup.XamlParse<Viewport3D>(parElement.atContent), parName) { }

        public Dice3DViewport(Viewport3D parElement) : this(parElement, parElement.Name) { }
        /// <summary>
        /// Needs Children[0] to be a ModelVisual3D whose content is a Model3DGroup; otherwise the
        /// cast gives null and construction throws. SectorRoot then checks the layout of that
        /// group's own children.
        /// </summary>
        internal Dice3DViewport(Viewport3D parElement, string parName) : base(parElement, parName)
        {
            ndRoot = new SectorRoot(((fwViewport.Children[0] as ModelVisual3D).Content  as Model3DGroup));
            ndCamera = new RawCamera(this, "MainCamera");
        }

        /// <summary>
        /// Releases the root, the camera and the key map, then the base. The null-conditional calls
        /// let a repeated Close skip the parts already released.
        /// </summary>
        public override void Close()
        {
            ndRoot?.Close();
            ndRoot = null;
            ndCamera?.Close();
            ndCamera = null;
            sc3DKeyValue?.Close();
            sc3DKeyValue = null;
            base.Close();
        }
    }
}
