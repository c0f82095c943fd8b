/*
 * Holds one textured face of a 3D rack: a bitmap texture, the 3D model built for it, and the
 * translate, rotate and scale transforms reached through that model. CreateModel must run before
 * any transform or material member is used, because those properties read through scModel3D
 * without a null check. The face's atPosition, inherited from NodeFace, drives PositionFace.
 * Position 0 faces front, negative and positive positions turn 90 degrees to either side, and
 * positions further out also step back and up. Most operations catch exceptions, report them
 * through GearPlatform.ShowException and return false.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Platform_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Media;
using System.IO;
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
	public class DiceFace :NodeFace
	{
		/// <summary>
		/// Exceptions from this class are reported under this name, which is the same name
		/// ShapeFace uses.
		/// </summary>
		const string Name = "ShapeFace";

		public double atRotateAngle
		{ get { return ndRotate3D.atAngle; } }

		/// <summary>
		/// These transform accessors dereference scModel3D directly, so they throw
		/// NullReferenceException until CreateModel has succeeded. ndGeometry differs: it yields
		/// null instead.
		/// </summary>
		private Raw3DScale ndScale3D
		{ get { return scTransform3D.ndScale3D; } }

		public Raw3DTranslate ndTranslate3D
		{ get { return scTransform3D.ndTranslate3D; } }

		internal Raw3DRotate ndRotate3D
		{ get { return scTransform3D.ndRotate3D; } }

		public Sector3DTransform scTransform3D
		{ get { return scModel3D.scTransform3D; } }

		public BitmapImage fwTexture { get; set; }

		/// <summary>
		/// The material is stored on the model's geometry, not on this object, so setting it before
		/// CreateModel fails.
		/// </summary>
		public DiffuseMaterial fwFaceMaterial
		{
			get { return ndGeometry.fwMaterial; }
			set { ndGeometry.fwMaterial = value; }
		}

		private ShapeFace ndShapeFace { get; set; }

		public Sector3DElement scModel3D { get; set; }

		public Raw3DGeometry ndGeometry
		{ get { return scModel3D?.ndGeometry; } }

		/// <summary>
		/// Parsed afresh from the current material's brush on every read. It is null when the brush
		/// holds no media, and the Video methods treat that as nothing to do.
		/// </summary>
		public RawMediaControl ndMediaControl
		{
			get
			{ return GearWpfBrush.ParseMedia(fwFaceMaterial.Brush); ; }
		}

		/// <summary>
		/// Returns true when there is no media to play; otherwise it returns the media control's
		/// own result.
		/// </summary>
		public bool VideoPlay()
		{
			bool f = true;

			if (ndMediaControl != null)
			{ f = ndMediaControl.Play(); }

			return f;
		}

		public bool VideoPause()
		{
			bool f = true;

			if (ndMediaControl != null)
			{ f = ndMediaControl.Pause(); }

			return f;
		}

		public bool VideoStop()
		{
			bool f = true;

			if (ndMediaControl != null)
			{ f = ndMediaControl.Stop(); }

			return f;
		}

		/// <summary>
		/// Replaces the face material with one showing the media at parUri. fwTexture is left as it
		/// was, so FaceTexture still returns the old bitmap if one is set.
		/// </summary>
		public bool SetVideo(string parUri)
		{
			bool f = false;

			try
			{
				ndGeometry.fwMaterial = GearWpf3D.CreateDiffuseMedia(parUri);
				f = true;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "SetVideo"); }

			return f;
		}

		/// <summary>
		/// The orientation comes from the texture's width and height. If that throws, for instance
		/// when no texture is loaded, Portrait is returned.
		/// </summary>
		public sollalix_Orientation GetOrientation()
		{
			sollalix_Orientation f = sollalix_Orientation.Portrait;

			try
			{ f = GearAux.GetOrientation(new double[] { fwTexture.Width, fwTexture.Height }); }
			catch (Exception x) { GearPlatform.ShowException(x, Name, "GetOrientation"); }

			return f;
		}

		/// <summary>
		/// Takes the other face's image and scale. When this face has no bitmap, only the bitmap
		/// reference is copied and the material is left alone. When it has one, a new diffuse
		/// material is built from the other's bitmap, and this face's own fwTexture is kept.
		/// </summary>
		public bool ChangeFaceTexture(DiceFace parFaceTexture)
		{
			bool f = false;

			try
			{
				if (IsTextureNull())
				{ fwTexture = parFaceTexture.fwTexture; }
				else
				{ fwFaceMaterial = GearWpf3D.CreateDiffuseImg(parFaceTexture.fwTexture); }

				atScaleX = parFaceTexture.atScaleX;
				atScaleY = parFaceTexture.atScaleY;
				f = true;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "ChangeFaceTexture"); }

			return f;
		}

		public bool IsTextureNull()
		{ return fwTexture == null; }

		/// <summary>
		/// Animates the rotation axis towards (parX, parY, parZ) over 150, then animates the angle
		/// over 300, starting when the axis animation ends. Both compose with any running
		/// animations. With parBeginTime 100, the axis moves from 100 to 250 and the angle from 250
		/// to 550.
		/// </summary>
		public bool Rotate(double parX, double parY, double parZ, double parAngle, double parBeginTime)
		{
			bool f = false;
			double ti = 150, ta = 300;

			try
			{
				Vector3DAnimation aAnimAxis = GearWpf3D.CreateVector3DAnim(new RawPoint3D(parX, parY, parZ), parBeginTime, ti);
				DoubleAnimation aAnimAngle = GearWpfAnime.CreateDoubleAnim(parAngle, parBeginTime + ti, ta);

				ndRotate3D.AnimationAxis(aAnimAxis, HandoffBehavior.Compose);
				ndRotate3D.AnimationAngle(aAnimAngle, HandoffBehavior.Compose);
				f = true;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "Rotate"); }

			return f;
		}

		/// <summary>
		/// Sets all three scale factors at once, with no animation.
		/// </summary>
		public bool ScaleX(double parX, double parY, double parZ)
		{
			bool f = false;

			try
			{
				ndScale3D.atScaleX = parX;
				ndScale3D.atScaleY = parY;
				ndScale3D.atScaleZ = parZ;
				f = true;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "ScaleX"); }

			return f;
		}

		/// <summary>
		/// The bytes come from the bitmap when one is set, otherwise from the geometry's material.
		/// </summary>
		public byte[] FaceTexture()
		{
			byte[] f;

			if (fwTexture != null)
			{ f = GearWpfImaging.ParseByte(fwTexture); }
			else
			{ f = ndGeometry.ParseByte(); }

			return f;
		}

		public bool SetImage(byte[] parImage)
		{
			fwTexture = GearWpfImaging.CreateBitmap(parImage);

			return true;
		}

		/// <summary>
		/// Records the path and clears the bitmap, so IsTextureNull becomes true and no image is
		/// loaded here.
		/// </summary>
		public bool SetImage(string parImagePath)
		{
			atImagePath = parImagePath;
			fwTexture = null;

			return true;
		}

		/// <summary>
		/// Builds the face model for the given width, height, offset and angle, and reports true
		/// only if a model came back.
		/// </summary>
		public bool CreateModel(RawPoint parResolution, RawPoint3D parOffset, double parAngle)
		{
			scModel3D = GearWpf3DModel.CreateFaceModel(this, parResolution.X, parResolution.Y, parOffset, parAngle);

			return scModel3D != null;
		}

		/// <summary>
		/// Blank names are ignored; the method always returns true.
		/// </summary>
		public bool ExtraParam(string parName, object parValue)
		{
			if (!string.IsNullOrWhiteSpace(parName))
			{ SetValue(parName, parValue); }

			return true;
		}

		/// <summary>
		/// Both overloads run AnimateModel composed with running animations, using the default
		/// durations of 600 for translation and 400 for the angle.
		/// </summary>
		public bool FaceFlipping(
			double parBeginTime,
			double parOffsetX,
			double parOffsetY,
			double parOffsetZ,
			double parAngle)
		{ return AnimateModel(HandoffBehavior.Compose, parBeginTime, new RawPoint3D(parOffsetX, parOffsetY, parOffsetZ), parAngle, hcAnimType.FaceFlipping, 0); }

		public bool FaceFlipping(
			double parBeginTime,
			RawPoint3D parPoint3D,
			double parAngle)
		{ return AnimateModel(HandoffBehavior.Compose, parBeginTime, parPoint3D, parAngle, hcAnimType.FaceFlipping, 0); }

		/// <summary>
		/// The public overloads choose the timing: without parCustomTime the default durations
		/// apply, and with it the Custom type uses that time.
		/// </summary>
		public bool PositionFace(sollalix_Orientation parOrientation, RawPoint parResolution)
		{ return PositionFace(parOrientation, parResolution, hcAnimType.FaceFlipping, 0); }

		public bool PositionFace(sollalix_Orientation parOrientation, RawPoint parResolution, Int32 parCustomTime)
		{ return PositionFace(parOrientation, parResolution, hcAnimType.Custom, parCustomTime); }

		/// <summary>
		/// Places the face by atPosition. Half the width sets both the sideways distance and the
		/// starting depth. Positions below zero sit left and turn 90, positions above zero sit
		/// right and turn -90, and 0 sits at the origin unturned. The first animation always starts
		/// at 0 and, for the Custom type, has duration 0. Positions -1, 0 and 1 stop there. Further
		/// positions get a second animation that replaces the first, lifting the face and pushing
		/// it back for each step beyond one.
		/// </summary>
		private bool PositionFace(sollalix_Orientation parOrientation,
			RawPoint parResolution,
			hcAnimType parAnimType,
			Int32 parCustomTime)
		{
			bool f = false;
			double lX, lY, lZ;
			int lAngleOffSet = 0;

			try
			{
				lY = parResolution.X / 2;
				lX = parResolution.Y / 2;

				int lPos = atPosition;
				RawPoint3D lOffSet = new RawPoint3D(0, 0, -lY);

				if (lPos > 0)
				{
					lOffSet.X = lY;
					lAngleOffSet = -90;
				}
				else if (lPos < 0)
				{
					lOffSet.X = -lY;
					lAngleOffSet = 90;
				}
				else
				{ lOffSet.Z = 0; }

				// Snapshot-and-replace drops any animation still running on these transforms, so
				// repeated positioning does not stack.
				f = AnimateModel(HandoffBehavior.SnapshotAndReplace, 0, lOffSet, lAngleOffSet, parAnimType, 0);

				if (lPos > -2 && lPos < 2)
				{ return f; }

				// Example with resolution 800 by 600, position 3, landscape: the first pass gives
				// offset (400, 0, -400) at angle -90. Then lPos becomes 2 and lZ is 400, so Y = 40
				// × 2 = 80 and Z = -400 - 20 × 2 = -440. In portrait, lZ would be 300, giving Y 60
				// and Z -430.
				lPos += lPos > 0 ? -1 : 1;
				lZ = parOrientation == sollalix_Orientation.Portrait ? lX : lY;
				lOffSet.Y = (lZ / 10) * Math.Abs(lPos);
				lOffSet.Z -= (lZ / 20) * Math.Abs(lPos);

				f = AnimateModel(HandoffBehavior.SnapshotAndReplace, 0, lOffSet, lAngleOffSet, parAnimType, parCustomTime);
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "PositionFace"); }

			return f;
		}

		/// <summary>
		/// Animates translate X, Y and Z towards parOffSet and the rotation angle towards parAngle,
		/// all starting from parBeginTime. Translation takes 600 and the angle 400, unless the
		/// Custom type sets both to parCustomTime.
		/// </summary>
		private bool AnimateModel(HandoffBehavior parHandOff,
			double parBeginTime,
			RawPoint3D parOffSet,
			double parAngle,
			hcAnimType parAnimType,
			double parCustomTime)
		{
			bool f = false;
			double lAnimTime1 = 600;
			double lAnimTime2 = 400;

			try
			{
                if (parAnimType == hcAnimType.Custom)
                { lAnimTime1 = lAnimTime2 = parCustomTime; }

				DoubleAnimation lAnimX = GearWpfAnime.CreateDoubleAnim(parOffSet.X, parBeginTime, lAnimTime1);
				DoubleAnimation lAnimY = GearWpfAnime.CreateDoubleAnim(parOffSet.Y, parBeginTime, lAnimTime1);
				DoubleAnimation lAnimZ = GearWpfAnime.CreateDoubleAnim(parOffSet.Z, parBeginTime, lAnimTime1);
				DoubleAnimation lAnimAngle = GearWpfAnime.CreateDoubleAnim(parAngle, parBeginTime, lAnimTime2);

				ndTranslate3D.AnimationX(lAnimX, parHandOff);
				ndTranslate3D.AnimationY(lAnimY, parHandOff);
				ndTranslate3D.AnimationZ(lAnimZ, parHandOff);
				ndRotate3D.AnimationAngle(lAnimAngle, parHandOff);
				f = true;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "AnimateModel"); }

			return f;
		}

		/// <summary>
		/// Ends the translation and angle animations. Close calls this only when a model exists,
		/// since the accessors need one.
		/// </summary>
		private bool EndAnimation()
		{
			bool f = false;

			try
			{
				ndTranslate3D?.EndAnimationX();
				ndTranslate3D?.EndAnimationY();
				ndTranslate3D?.EndAnimationZ();

				ndRotate3D?.EndAnimationAngle();

				f = true;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "EndAnimation"); }

			return f;
		}

		/// <summary>
		/// Throws if no bitmap is set.
		/// </summary>
		public Stream GetTexture()
		{ return fwTexture.StreamSource; }

		/// <summary>
		/// A texture read from a file holds no stream of its own: that file is copied.
		/// </summary>
		public bool SaveTexture(string parFileName)
		{ return fwTexture.StreamSource == null ? GearPath.CopyFile(fwTexture.UriSource.LocalPath, parFileName) : GearPath.SaveBinary(parFileName, GetTexture()); }

		/// <summary>
		/// Every SetTexture and Init overload ends in Init(BitmapImage), which stores the bitmap
		/// and reports whether one was given.
		/// </summary>
		public bool SetTexture(byte[] parTexture)
		{ return Init(GearWpfImaging.CreateBitmap(parTexture)); }

		public bool SetTexture(string parTexture)
		{ return Init(GearWpfImaging.CreateBitmap(parTexture)); }

		public bool Init(MemoryStream parTexture)
		{ return Init(GearWpfImaging.CreateBitmap(parTexture)); }

		/// <summary>
		/// A null RawBitmapImage passes null on, so the result is false.
		/// </summary>
		public bool Init(RawBitmapImage parTexture,
			int parColIni,
			int parColCount,
			string parLastUpdate)
		{
			BitmapImage lBmpImg = null;

			if (parTexture != null)
			{ lBmpImg = parTexture.GetBitmap(); }

			return Init(lBmpImg, parColIni, parColCount, parLastUpdate);
		}

		/// <summary>
		/// The column range and last-update text are stored before the bitmap, so they are kept
		/// even when the bitmap is null and false comes back.
		/// </summary>
		public bool Init(BitmapImage parTexture,
			int parColIni,
			int parColCount,
			string parLastUpdate)
		{
			bool f = false;

			try
			{
				atColumnInit = parColIni;
				atColumnCount = parColCount;
				atLastUpdate = parLastUpdate;
				f = Init(parTexture);
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "Init"); }

			return f;
		}

		internal bool Init(BitmapImage parTexture)
		{
			bool f = false;

			try
			{
				fwTexture = parTexture;
				f = fwTexture != null;
			}
			catch (Exception x) { GearPlatform.ShowException(x, Name, "Init"); }

			return f;
		}

		public DiceFace(RawXml parXml) : base(parXml) { }

		/// <summary>
		/// Order matters here. Animations are ended and the material dropped while the geometry
		/// still exists, then the model is closed. scModel3D is cleared even when it was already
		/// null.
		/// </summary>
		public override void Close()
		{
			if (scModel3D != null)
			{
				if (ndGeometry != null)
				{
					EndAnimation();

					ndGeometry.fwMaterial = null;
				}

				scModel3D.Close();
			}

			scModel3D = null;
			base.Close();
		}
	}
}
