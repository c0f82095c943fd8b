/*
 * Turns position and index data into WPF GeometryModel3D objects: chart quads, extruded pie slices
 * and textured faces. GearWpf3DModel builds the meshes and models, and GearWpf3D supplies
 * materials, transforms, animations and hit tests. The transform groups come from
 * CreateFaceTransform with scale, translate and rotate at children 0, 1 and 2. The accessors
 * Scale, Translate, Rotate and RotateAxis read those fixed positions, so they need a model built
 * that way. Most builders report exceptions through GearPlatform.ShowException and return null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using System.Windows.Interop;

using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Media;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Platform_3D
{
    public static class GearWpf3DModel
    {
        const string Name = "GearWpf3DModel";

        /// <summary>
        /// Texture corners in the order the quad builders emit positions, upper-left, lower-left,
        /// lower-right, upper-right, so an image shows upright. c_Triangle splits such a quad into
        /// two triangles.
        /// </summary>
        const string c_Textures = "0,0 0,1 1,1 1,0";
        const string c_Triangle = "0 1 2 0 2 3"; 
        
        /// <summary>
        /// Parses position and index strings such as those from Gear3DChart with the WPF collection
        /// converters, then gives the mesh the fixed four-corner texture coordinates.
        /// </summary>
        public static GeometryModel3D CreateChartElement(
            sollalix_Orientation parOrientation,
            double parFaceSpace,
            string parPositions,
            string parTriangles,
            Color parColor,
            RawVisualBrush parVisualBrush)
        {
            GeometryModel3D Result;

            MeshGeometry3D vcMesh = new MeshGeometry3D();
            vcMesh.Positions = new Point3DCollectionConverter().ConvertFromString(parPositions) as Point3DCollection;
            vcMesh.TriangleIndices = new Int32CollectionConverter().ConvertFromString(parTriangles) as Int32Collection;
            vcMesh.TextureCoordinates = new PointCollectionConverter().ConvertFromString(c_Textures) as PointCollection;

            Result = new GeometryModel3D();
            Result.Geometry = vcMesh;

            //----------------------------------------
            if (parVisualBrush != null)            
            { 
                // When a visual brush is supplied it takes the place of parColor.
                Result.Material = new DiffuseMaterial(parVisualBrush.GetVisualBrush()); 
            }
            else
            {
                Result.Material = GearWpf3D.CreateDiffuseColor(parColor);
            }
            
            Result.BackMaterial = GearWpf3D.CreateDiffuseColor(GearWpfColor.BackFace);
            // The neutral transform group is created first so that the RotateAxis and Translate
            // accessors below find their children at the expected positions.
            Result.Transform = GearWpf3D.CreateFaceTransform(
                new RawPoint3D(0, 0, 0),            // Origin 
                new RawPoint3D(0, 1, 0),            // Axis
                0);                                 // Angle 

            // Landscape turns the model -90 degrees about z, and the face space shifts it by half;
            // for example, parFaceSpace 4 gives OffsetY +2 here and -2 otherwise. The translation
            // comes before the rotation in the group, so in landscape the +2 offset is turned as
            // well and ends up along +x.
            if (parOrientation == sollalix_Orientation.LandScape)
            {
                GearWpf3D.RotateAxis(Result).Axis = new Vector3D(0, 0, 1);
                GearWpf3D.RotateAxis(Result).Angle = -90;
                    
                if (parFaceSpace > 0)
                {
                    GearWpf3D.Translate(Result).OffsetY = parFaceSpace / 2;
                }   
            }
            else
            {
                if (parFaceSpace > 0)
                {
                    GearWpf3D.Translate(Result).OffsetY = -(parFaceSpace / 2);
                }   
            }

            return Result;
        }

        /// <summary>
        /// After a centre vertex at index 0, the rim gets parPercent * 1000 + 1 points, and
        /// parStartAngle grows by 0.001 for each one. Each rim point is x = parMeshY *
        /// GearAux.ArcSin(angle), y = -parMeshY * GearAux.ArcCos(angle). For example, parPercent
        /// 0.25 gives 251 rim points and 252 front vertices. The front fan is then copied to z =
        /// parExtrude and joined by two flat sides and a curved wall.
        /// </summary>
        public static GeometryModel3D CreatePieSlice(
            double parMeshY,
            double parExtrude,
            double parPercent,
            double parStartAngle,
            string parColor)
        {
            int lcIdx, lcTotal, lcIndexTop; 
            GeometryModel3D Result;

            try
            {
                MeshGeometry3D vcMesh = new MeshGeometry3D();

                // The cast truncates, so a parPercent below 0.001 gives a single rim point.
                lcTotal = (int)(parPercent * 1000); 
                
                vcMesh.Positions.Add(new Point3D(0, 0, 0));

                for (lcIdx = 0; lcIdx <= lcTotal; lcIdx++)
                {
                    RawPoint vcPoint = new RawPoint(
                        (parMeshY * GearAux.ArcSin(parStartAngle)), 
                        (-parMeshY * GearAux.ArcCos(parStartAngle)));

                    parStartAngle += 0.001;

                    vcMesh.Positions.Add(new Point3D(vcPoint.X, vcPoint.Y, 0));
                }    

                // The number of front vertices; the back copy of front vertex k sits at k +
                // lcIndexTop.
                lcIndexTop = vcMesh.Positions.Count;

                for (lcIdx = 0; lcIdx < vcMesh.Positions.Count; lcIdx++)
                {
                    CreateTriangle(vcMesh, 0, lcIdx + 1, lcIdx + 2);
                }

                // The back face repeats the front vertices in the same order at depth parExtrude.
                for (lcIdx = 0; lcIdx < lcIndexTop; lcIdx++)
                {
                    vcMesh.Positions.Add(new Point3D(vcMesh.Positions[lcIdx].X, vcMesh.Positions[lcIdx].Y, parExtrude));
                }      

                // Closes the flat side along the starting edge, joining the front and back centres
                // to the first rim point.
                CreateTriangle(vcMesh, 0, lcIndexTop + 1, 1);
                CreateTriangle(vcMesh, lcIndexTop, lcIndexTop + 1, 0);

                // Closes the flat side along the ending edge, joining the two centres to the last
                // rim points.
                CreateTriangle(vcMesh, lcIndexTop, lcIndexTop - 1, vcMesh.Positions.Count - 1);
                CreateTriangle(vcMesh, lcIndexTop, 0, lcIndexTop - 1);

                // The curved outer wall: each pair of neighbouring rim points is joined to their
                // back copies by two triangles.
                for (lcIdx = 1; lcIdx < lcIndexTop; lcIdx++)
                {
                    CreateTriangle(vcMesh, lcIdx, lcIdx + lcIndexTop, lcIdx + 1);
                    CreateTriangle(vcMesh, lcIdx + 1, lcIdx + lcIndexTop, lcIdx + lcIndexTop + 1);
                }

                Result = CreateColorModel(vcMesh, parColor);
            }
            catch (Exception e) 
            { 
                Result = null; 
                GearPlatform.ShowException(e, Name, "CreatePieSlice");
            }

            return Result;
        }

        /// <summary>
        /// Sets a solid colour parsed from the string and a neutral transform. No BackMaterial is
        /// set, unlike the face and chart builders.
        /// </summary>
        private static GeometryModel3D CreateColorModel(
            MeshGeometry3D parMesh,
            string parColor)
        {
            GeometryModel3D Result;

            try
            {
                Result = new GeometryModel3D();

                Result.Material = GearWpf3D.CreateDiffuseColor(parColor);
                Result.Geometry = parMesh;

                Result.Transform = GearWpf3D.CreateFaceTransform(
                    new RawPoint3D(0, 0, 0),            // Origin 
                    new RawPoint3D(0, 1, 0),            // Axis
                    0);                                 // Angle 
            }
            catch (Exception e) 
            { 
                Result = null; 
                GearPlatform.ShowException(e, Name, "CreateColorModel");
            }

            return Result;
        }

        /// <summary>
        /// The texture comes from a bordered image when atKeepAspect is set, and otherwise from the
        /// preloaded fwTexture. If that is null it is loaded from atImagePath. If no image results,
        /// it returns null without reporting an error.
        /// </summary>
        public static Sector3DElement CreateFaceModel(
            DiceFace parFace,
            double parWidth, double parHeight,
            RawPoint3D parOffset, double parAngle)
        {
            Sector3DElement vcResult = null;

            try
            {
                BitmapImage vcImage;

                if (parFace.atKeepAspect)
                {
                    RawBorder vcBorder = new RawBorder("MyTexture");
                    vcImage = vcBorder.TextureImage(parFace, parWidth, parHeight);
                }
                else 
                {
                    vcImage = parFace.fwTexture;
                }
                
                if (vcImage == null)    { vcImage = GearWpfImaging.CreateBitmap(parFace.atImagePath); }
                if (vcImage != null)    { vcResult = CreateFaceModel(vcImage, parWidth, parHeight, parOffset, parAngle); }
            }
            catch (Exception e) 
            { 
                GearPlatform.ShowException(e, Name, "CreateFaceModel");
            }

            return vcResult;
        }

        /// <summary>
        /// Builds the same textured quad as the BitmapImage form of CreateFaceModel. Here the
        /// offset and y-axis rotation go straight onto the model's Transform, and the model is
        /// wrapped as a Raw3DGeometry.
        /// </summary>
        public static Raw3DGeometry Create3DGeometry(
            BitmapImage parBitmapImage,
            double parWidth, double parHeight,
            RawPoint3D parOffset, double parAngle)
        {
            Raw3DGeometry vcResult;

            try
            {
                GeometryModel3D vcModel = new GeometryModel3D
                {
                    Geometry = CreateFaceMesh(parWidth, parHeight),
                    Material = GearWpf3D.CreateDiffuseImg(parBitmapImage),
                    BackMaterial = GearWpf3D.CreateDiffuseColor(GearWpfColor.BackFace),

                    Transform = GearWpf3D.CreateFaceTransform(
                        parOffset,                          // Offset 
                        new RawPoint3D(0, 1, 0),            // Axis
                        parAngle                            // Angle                   
                        )
                };

                vcResult = new Raw3DGeometry(vcModel);
            }
            catch (Exception e)
            {
                vcResult = null;
                GearPlatform.ShowException(e, Name, "Create3DGeometry");
            }

            return vcResult;
        }

        /// <summary>
        /// Builds the model without a transform; Sector3DElement.CreateTransform adds one
        /// afterwards, using the offset, a y axis and parAngle.
        /// </summary>
        public static Sector3DElement CreateFaceModel(
            BitmapImage parBitmapImage, 
            double parWidth, double parHeight, 
            RawPoint3D parOffset, double parAngle)
        {
            Sector3DElement Result;

            try
            {
                GeometryModel3D vcModel = new GeometryModel3D
                {
                    Geometry = CreateFaceMesh(parWidth, parHeight),
                    Material = GearWpf3D.CreateDiffuseImg(parBitmapImage),
                    BackMaterial = GearWpf3D.CreateDiffuseColor(GearWpfColor.BackFace)
                };

                Result = new Sector3DElement(vcModel);

                Result.CreateTransform(
                    parOffset,                          // Offset 
                    new RawPoint3D(0, 1, 0),            // Axis
                    parAngle);                          // Angle                   
            }
            catch (Exception e)
            {
                Result = null;
                GearPlatform.ShowException(e, Name, "CreateFaceModel");
            }

            return Result;
        }

        /// <summary>
        /// Builds a rectangle centred on the origin at z 0; for example, 4 by 2 gives corners
        /// (-2,1), (-2,-1), (2,-1), (2,1). These wind counter-clockwise when seen from +z, so that
        /// is the front, and BackMaterial shows from -z.
        /// </summary>
        private static MeshGeometry3D CreateFaceMesh (
            double parWidth, double parHeight)
        {
            MeshGeometry3D vcResult;

            try
            {
                parWidth /= 2;
                parHeight /= 2;

                vcResult = new MeshGeometry3D();

                vcResult.Positions.Add(new Point3D(-parWidth, parHeight, 0));
                vcResult.Positions.Add(new Point3D(-parWidth, -parHeight, 0));
                vcResult.Positions.Add(new Point3D(parWidth, -parHeight, 0));
                vcResult.Positions.Add(new Point3D(parWidth, parHeight, 0));

                vcResult.TextureCoordinates = new PointCollectionConverter().ConvertFromString(c_Textures) as PointCollection;
                vcResult.TriangleIndices = new Int32CollectionConverter().ConvertFromString(c_Triangle) as Int32Collection;
            }
            catch (Exception e)
            {
                vcResult = null;
                GearPlatform.ShowException(e, Name, "CreateFaceMesh");
            }

            return vcResult;
        }
        
        /// <summary>
        /// The order of the indices decides which side faces front; WPF treats counter-clockwise as
        /// the front.
        /// </summary>
        private static void CreateTriangle(
            MeshGeometry3D parMesh,
            int parIndex0,
            int parIndex1,
            int parIndex2)
        {
            parMesh.TriangleIndices.Add(parIndex0);
            parMesh.TriangleIndices.Add(parIndex1);
            parMesh.TriangleIndices.Add(parIndex2);
        }
    }

    public static class GearWpf3D
    {
        const string Name = "GearWpf3D";
        /// <summary>
        /// The positions of the children inside groups built by CreateFaceTransform; every accessor
        /// below reads the group at these indices.
        /// </summary>
        const int c_scale = 0;             // Scale
        const int c_translate = 1;         // Translate
        const int c_rotate = 2;            // Rotate

        internal static Vector3DAnimation CreateVector3DAnim(
            double parToX, double parToY, double parToZ, double parBeginTime, double parAnimTime)
        {
            return CreateVector3DAnim(new Vector3D(parToX, parToY, parToZ), parBeginTime, parAnimTime);
        }

        internal static Vector3DAnimation CreateVector3DAnim(
            RawPoint3D parVector3D, double parBeginTime, double parAnimTime)
        {
            return CreateVector3DAnim(parVector3D.AsVector3D(), parBeginTime, parAnimTime);
        }

        /// <summary>
        /// Animates towards parVector3D over parAnimTime milliseconds and holds the end value. A
        /// delayed animation (parBeginTime &gt; 0) is additive, so its vector is added to the
        /// current value instead of replacing it. For example, begin 500 with (0,1,0) raises the
        /// value by one after half a second.
        /// </summary>
        internal static Vector3DAnimation CreateVector3DAnim(
            Vector3D parVector3D, double parBeginTime, double parAnimTime)
        {
            Vector3DAnimation Result;

            try
            {
                Result = new Vector3DAnimation(
                    parVector3D,
                    TimeSpan.FromMilliseconds(parAnimTime),
                    FillBehavior.HoldEnd);

                Result.BeginTime = TimeSpan.FromMilliseconds(parBeginTime);
                Result.IsAdditive = parBeginTime > 0;
            }
            catch (Exception e)
            {
                Result = null;
                GearPlatform.ShowException(e, Name, "CreateVector3DAnim");
            }

            return Result;
        }

        /// <summary>
        /// Each accessor casts Transform to Transform3DGroup. If the transform is not such a group
        /// the cast gives null, and reading Children then throws NullReferenceException.
        /// </summary>
        public static ScaleTransform3D Scale(
            GeometryModel3D parGeometry3D)
        {
            return Scale(parGeometry3D.Transform as Transform3DGroup);
        }

        public static TranslateTransform3D Translate(
            GeometryModel3D parGeometry3D)
        {
            return Translate(parGeometry3D.Transform as Transform3DGroup);
        }

        public static AxisAngleRotation3D RotateAxis(
            GeometryModel3D parGeometry3D)
        {
            return RotateAxis(parGeometry3D.Transform as Transform3DGroup);
        }

        public static RotateTransform3D Rotate(
            GeometryModel3D parGeometry3D)
        {
            return Rotate(parGeometry3D.Transform as Transform3DGroup);
        }

        internal static ScaleTransform3D Scale(
            Transform3DGroup parTransform3D)
        {
            return parTransform3D.Children[c_scale] as ScaleTransform3D;
        }

        internal static TranslateTransform3D Translate(
            Transform3DGroup parTransform3D)
        {
            return parTransform3D.Children[c_translate] as TranslateTransform3D;
        }

        /// <summary>
        /// Returns the live rotation object; setting its Axis or Angle turns the model at once, as
        /// CreateChartElement does.
        /// </summary>
        internal static AxisAngleRotation3D RotateAxis(
            Transform3DGroup parTransform3D)
        {
            return Rotate(parTransform3D).Rotation as AxisAngleRotation3D;
        }

        internal static RotateTransform3D Rotate(
            Transform3DGroup parTransform3D)
        {
            return parTransform3D.Children[c_rotate] as RotateTransform3D;
        }

        /// <summary>
        /// The children are an identity scale, a translation by parOffset and a rotation of
        /// parAngle degrees about parAxis through the origin. WPF applies them in that order, so an
        /// offset face swings round the axis. For example, offset (0,0,1) with 90 degrees about y
        /// ends at (1,0,0).
        /// </summary>
        public static Transform3DGroup CreateFaceTransform(
            RawPoint3D parOffset,
            RawPoint3D parAxis, 
            double parAngle)
        {
            Transform3DGroup Result;

            try
            {
                Result = new Transform3DGroup();

                ScaleTransform3D vcScale = new ScaleTransform3D(1, 1, 1);
                TranslateTransform3D vcTranslate = new TranslateTransform3D(parOffset.AsVector3D());

                RotateTransform3D vcRotate = new RotateTransform3D
                {
                    Rotation = new AxisAngleRotation3D(
                        parAxis.AsVector3D(), 
                        parAngle)
                };

                Result.Children.Add(vcScale);
                Result.Children.Add(vcTranslate);
                Result.Children.Add(vcRotate);
            }
            catch (Exception e)
            {
                Result = null;
                GearPlatform.ShowException(e, Name, "CreateFaceTransform");
            }

            return Result;
        }

        /// <summary>
        /// Paints with a visual brush of the media loaded into a new RawMediaControl, and returns
        /// null if loading or brush creation fails.
        /// </summary>
        internal static DiffuseMaterial CreateDiffuseMedia(string parUri)
        {
            DiffuseMaterial Result;

            try
            {
                RawMediaControl vcMedia = new RawMediaControl("face_video");

                vcMedia.LoadMedia(parUri);
                Result = new DiffuseMaterial(vcMedia.CreateVisualBrush().GetVisualBrush());
            }
            catch (Exception e) { Result = null; GearPlatform.ShowException(e, Name, "CreateDiffuseMedia"); }

            return Result;
        }

        public static DiffuseMaterial CreateDiffuseColor(string parColor)
        {
            return CreateDiffuseColor(GearWpfBrush.SolidColor(parColor));
        }

        public static DiffuseMaterial CreateDiffuseColor(Color parColor)
        {
            return CreateDiffuseColor(GearWpfBrush.SolidColor(parColor));
        }

        /// <summary>
        /// The string and Color overloads both end here, after GearWpfBrush turns their argument
        /// into a solid brush.
        /// </summary>
        internal static DiffuseMaterial CreateDiffuseColor(Brush parColor)
        {
            return new DiffuseMaterial(parColor);
        }

        public static DiffuseMaterial CreateDiffuseImg(ImageSource parSource)
        {
            return CreateDiffuseImg(parSource, Stretch.Fill);
        }

        internal static DiffuseMaterial CreateDiffuseImg(
            ImageSource parSource, 
            Stretch parStretch)
        {
            DiffuseMaterial Result;

            try
            {
                Result = new System.Windows.Media.Media3D.DiffuseMaterial(GearWpfBrush.CreateImage(parSource, parStretch));
                // Freezing makes the material read-only, so it can't be changed later but can be
                // shared across threads.
                Result.Freeze();
            }
            catch (Exception e) 
            { 
                Result = null; 
                GearPlatform.ShowException(e, Name, "CreateDiffuseImg");
            }

            return Result;
        }

        /// <summary>
        /// Hit-tests the viewport at the point's position. A result comes back only when the top
        /// hit is on a mesh geometry; otherwise, or on error, it returns null.
        /// </summary>
        internal static RawRayHitTest RayTestResult(
            Viewport3D parViewport,
            RawPoint parPoint)
        {
            RawRayHitTest Result = null;

            try
            {
                RayMeshGeometry3DHitTestResult result = VisualTreeHelper.HitTest(parViewport, parPoint.fwPoint)
                    as RayMeshGeometry3DHitTestResult;

                if (result != null)     { Result = new RawRayHitTest(result); }
            }
            catch (Exception e) 
            { 
                GearPlatform.ShowException(e, Name, "RayTestResult");
            }

            return Result;
        }

    }
}
