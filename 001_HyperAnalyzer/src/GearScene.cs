/*
 * Static helpers for the analyzer scene: detecting the placeholder table, building a field filter
 * fragment, inverting a range, creating faces and classifying faces by type. The screen used to
 * report exceptions is a static shared by all callers, so Init must run before helpers that catch
 * errors, and Close clears it. A face's type is the value that CreateFace stores through
 * ExtraParam, which GetFaceType reads back under ConstScene.ModelType.
 */
using System;
using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_3D;
using SOLLALIX.Platform_Media;
using static SOLLALIX.Model_Core.GearAux;

namespace HyperAnalyzer
{
    internal static class GearScene
    {
        private const string Name = "GearScene";

        private static LandScreen ndScreen { get; set; }

        // Table
        internal static string c_notable = "(none)";

        internal static bool IsNoTable(string parTable)
        {
            return parTable.sollalixEndsWith(c_notable);
        }
        // Field
        internal static string WhereFieldLabel(string parDetailField, NodeField parNodeField)
        {
            string z = string.Empty;
            try
            {
                // Fields whose name starts with "hpa_cc_" add no condition and return an empty
                // string. Other fields give " AND field = 'label'" with single quotes doubled, so
                // the label it's becomes 'it''s', and a null label becomes ''.
                if (!parNodeField.atName.StartsWith("hpa_cc_"))
                {
                    z = string.Format(" AND {0} = '{1}'", parDetailField, (parNodeField.atLabel ?? string.Empty).Replace("'", "''"));
                }
            }
            catch (Exception exc)
            {
                ndScreen.ShowException(exc, Name, "WhereFieldLabel");
            }
            return z;
        }
        // Range
        internal static EnumRange InverseRange(HyperApplication parHyperApp, EnumRange parRange)
        {
            // None is passed to CreateException. If that call returns, None falls through and
            // yields ByCol.
            if (parRange == EnumRange.None)
            {
                parHyperApp.CreateException(EnumStringTable.throw_invalid_tableSourceId, "Range", "None");
            }
            if (parRange == EnumRange.ByCol)
                return EnumRange.ByRow;

            return EnumRange.ByCol;
        }

        // face
        internal static DiceFace CreateFace(RackFace parRcFace, string parTabName, sollalix_Texture parTextureType, RawBitmapImage parTexture,
                            int parColInit, int parColCount, double parScaleX, string parLastUpdate, string parExtraName, Object parExtraValue)
        {
            DiceFace z;
            try
            {
                // The face is created and then initialized with its texture and column range, then
                // given the extra value, then its X scale. On an exception the result is null.
                z = parRcFace.Create<DiceFace>(parTabName, parTextureType);
                z.Init(parTexture, parColInit, parColCount, parLastUpdate);
                z.ExtraParam(parExtraName, parExtraValue);
                z.atScaleX = parScaleX;
            }
            catch (Exception exc)
            {
                z = null;
                ndScreen.ShowException(exc, Name, "CreateFace");
            }
            return z;
        }
        /// <summary>
        /// A series chart is ChartBar or ChartPie, whereas the face charts below are FaceBar,
        /// FaceBar2 and FacePie.
        /// </summary>
        internal static bool IsSerieChart(DiceFace parFace)
        {
            EnumFaceType faceType = GetFaceType(parFace);
            return (faceType == EnumFaceType.ChartBar || faceType == EnumFaceType.ChartPie);
        }
        internal static bool IsChart(EnumFaceType parFace)
        {
            return parFace == EnumFaceType.ChartBar || parFace == EnumFaceType.ChartPie;
        }
        internal static bool IsFaceChart(DiceFace parFace)
        {
            return IsFaceChart(GetFaceType(parFace));
        }
        internal static bool IsFaceChart(EnumFaceType parFace)
        {
            return parFace == EnumFaceType.FaceBar || parFace == EnumFaceType.FaceBar2 || parFace == EnumFaceType.FacePie;
        }
        /// <summary>
        /// Reads back the value that callers of CreateFace store under ConstScene.ModelType.
        /// </summary>
        internal static EnumFaceType GetFaceType(NodeFace parFace)
        {
            return parFace.ValueEnum<EnumFaceType>(ConstScene.ModelType);
        }

        // ini
        internal static bool Init(LandScreen parScreen)
        {
            ndScreen = parScreen;
            return true;
        }
        internal static void Close()
        {
            ndScreen = null;
        }
    }

}
