/*
 * Turns a PowerPoint slide into a face and records it as a row in the face table. PPTXOffice takes
 * its texture from the PNG bytes carried by the command. PPTXGem instead renders canvas markup
 * from the command's parameter string into an image. Both go on to ContentPPTX only after the
 * texture is set. ContentPPTX links a new face row to the current file, stores the slide's page id
 * and comment, and copies the saved row's primary key into this face's XML.
 */
using System;

using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;

using SOLLALIX.Axis_Data;

using SOLLALIX.Axis_Flatland;

using SOLLALIX.Platform_3D;

using SOLLALIX.Interop_PptxCore;

using HyperBook.Common;

namespace HyperBook
{
	internal class SceneFace : CommonFace
	{
		private const string Name = "SceneFace";

		internal bool PPTXOffice(PPTXCommand parCommand)
		{
			bool Result = false;
			try
			{
				if (SetTexture(parCommand.PNGBytes()))
				{
					Result = ContentPPTX(parCommand);
				}
			}
			catch (Exception ex)
			{
				ndScreen.ShowException(ex, Name, "PPTXOffice");
			}
			return Result;
		}

		internal bool PPTXGem(PPTXCommand parCommand)
		{
			bool Result = false;
			try
			{
				// Here the texture comes from the command's parameter string, the slide as canvas
				// markup (SectorPPTXFile), drawn at the size it measures to.
				System.Windows.FrameworkElement fwSlide = ndRender.Parse<SOLLALIX.Platform_2D.RawElement>(parCommand.atParamString).fwElement;
				// WPF layout must run before rendering. Measuring with infinite space lets the
				// element take its natural size, and Arrange at that size fixes DesiredSize for
				// RenderImage.
				fwSlide.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
				fwSlide.Arrange(new System.Windows.Rect(fwSlide.DesiredSize));
				if (Init(SOLLALIX.Platform_2D.GearWpfImaging.RenderImage(fwSlide, fwSlide.DesiredSize, 1, 1), 0, 0, ""))
				{
					Result = ContentPPTX(parCommand);
				}
			}
			catch (Exception ex)
			{
                ndScreen.ShowException(ex, Name, "PPTXGem");
            }
			return Result;
		}

		internal bool ContentPPTX(PPTXCommand parCommand)
		{
			bool Result = false;
			try
			{
				// The current file's key is read before the row is created, so the new face row
				// points at that file.
				int curPKey = ndTableFile.atCurrentPKey;
				RowFace rowFace = ndTableFace.CreateRow();
                rowFace.atFKeyFile = curPKey;
                // The asynchronous value is stored as the page id in string form.
                rowFace.atPageId = parCommand.atValueAsync.ToString();
                rowFace.atComment = parCommand.atPptxComment;
                rowFace.atContent = "";
                string PKeyName = ndTableFace.scPrimaryKey.atPKeyName;
                // Result is the outcome of SaveRow, and the primary key is copied into this face
                // only when the save succeeds.
                if (Result = rowFace.SaveRow())
                {
                    SetValue(PKeyName, rowFace.ValueStr(PKeyName));
                }
            }
			catch (Exception ex)
			{
                ndScreen.ShowException(ex, Name, "ContentPPTX");
            }
			return Result;
		}

		public SceneFace(RawXml parXml) : base(parXml)
		{
		}
	}
}
