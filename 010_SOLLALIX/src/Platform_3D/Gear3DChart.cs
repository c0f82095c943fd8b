/*
 * Builds the text that the WPF mesh converters parse for 3D charts. Each quad is four "x,y,z"
 * positions, and a matching index string splits it into two triangles. The grid builders add one
 * quad per line to Result[0] and its indices to Result[1]. The indices move up by four for each
 * quad, so every pair of triangles points at its own vertices. A bar is eight vertices, a front
 * face and a back face, covered by a fixed list of indices.
 */
using System.Linq;
using System.Windows;

using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Platform_3D
{
    public static class Gear3DChart
    {
        const string Name = "Gear3DChart";

        /// <summary>
        /// Returns a quad at z 0 that spans x from parLabelLeft to parLabelLeft + parLabelWidth and
        /// y from parTop to parTop + parLabelHeight. Its corners run upper-left, lower-left,
        /// lower-right, upper-right, the order that LineTriangles expects. On error it returns the
        /// empty string.
        /// </summary>
        public static string LabelPlane(
            double parLabelLeft, double parLabelWidth, double parTop, double parLabelHeight)
        {
            string Result = "";

            try
            {
                if (parTop < 0)
                {
                    Result = string.Format("{0},{1},0 {2},{3},0 {4},{5},0 {6},{7},0 ",
                        GearBase.FormatUS(parLabelLeft),                    GearBase.FormatUS(parTop + parLabelHeight),
                        GearBase.FormatUS(parLabelLeft),                    GearBase.FormatUS(parTop),
                        GearBase.FormatUS(parLabelLeft + parLabelWidth),    GearBase.FormatUS(parTop),
                        GearBase.FormatUS(parLabelLeft + parLabelWidth),    GearBase.FormatUS(parTop + parLabelHeight));
                }
                else
                {
                    Result = string.Format("{0},{1},0 {2},{3},0 {4},{5},0 {6},{7},0 ",
                        GearBase.FormatUS(parLabelLeft),                    GearBase.FormatUS(parTop + parLabelHeight),
                        GearBase.FormatUS(parLabelLeft),                    GearBase.FormatUS(parTop),
                        GearBase.FormatUS(parLabelLeft + parLabelWidth),    GearBase.FormatUS(parTop),
                        GearBase.FormatUS(parLabelLeft + parLabelWidth),    GearBase.FormatUS(parTop + parLabelHeight));
                }
            }
            catch (System.Exception e)
            {
                GearPlatform.ShowException(e, Name, "LabelPlane");
            }

            return Result;
        }

        /// <summary>
        /// Without measures it makes parLinesY + 1 evenly spaced lines; for example, parResX 100
        /// with parLinesY 4 puts lines at 0, 25, 50, 75 and 100 before VerticalLine centres them.
        /// With measures, each measure is scaled so that their sum equals parResX, and a line goes
        /// at every running total. For example, measures {1,3} with parResX 100 give lines at 0, 25
        /// and 100. The caller's array is scaled in place.
        /// </summary>
        public static string[] VerticalGrid(
            double parResX, double[] parSerieMeasure, 
            double parResY, int parLinesX, int parLinesY,
            double parThickness)
        {
            string[] Result = new string[2];

            double vcSizeProportion = 1;
            double vcNextScaleY = 0;
            // Triangle indices start after parLinesX quads that are already in the same mesh, at
            // four vertices per quad.
            parLinesX *= 4;

            if (parSerieMeasure != null)   
            { 
                vcSizeProportion = parResX / parSerieMeasure.Sum();
            }

            for (int vcIdx = 0; vcIdx <= parLinesY + 1; vcIdx++)
            {
                Result[0] += VerticalLine(parResX, parResY, vcNextScaleY, parThickness);
                Result[1] += LineTriangles(parLinesX + (vcIdx * 4));

                if (parSerieMeasure == null)
                {
                    if (vcIdx == parLinesY)    { break; }

                    vcNextScaleY += parResX / parLinesY;
                }
                else 
                {
                    if (vcIdx == parSerieMeasure.Length)    { break; }

                    parSerieMeasure[vcIdx] *= vcSizeProportion;

                    vcNextScaleY += parSerieMeasure[vcIdx];
                }
            }

            return Result;
        }

        /// <summary>
        /// Subtracting half of parResX centres the grid on 0, and the line spans y from -parResY/2
        /// to +parResY/2. Lines left of centre grow rightwards by the thickness and the rest grow
        /// leftwards, so the edge lines stay inside ±parResX/2. For example, parResX 100, parLeft
        /// 100 and thickness 2 give x from 48 to 50.
        /// </summary>
        private static string VerticalLine(
            double parResX, double parResY, 
            double parLeft, double parThickness)
        {
            string Result;
            double vcTop = parResY / 2;

            parLeft -= parResX / 2;

            if (parLeft < 0)
            {
                Result = string.Format("{0},{1},0 {2},{3},0 {4},{5},0 {6},{7},0 ",
                    GearBase.FormatUS(parLeft), GearBase.FormatUS(vcTop),
                    GearBase.FormatUS(parLeft), GearBase.FormatUS(-vcTop),
                    GearBase.FormatUS(parLeft + parThickness), GearBase.FormatUS(-vcTop),
                    GearBase.FormatUS(parLeft + parThickness), GearBase.FormatUS(vcTop));
            }
            else
            {
                Result = string.Format("{0},{1},0 {2},{3},0 {4},{5},0 {6},{7},0 ",
                    GearBase.FormatUS(parLeft - parThickness), GearBase.FormatUS(vcTop),
                    GearBase.FormatUS(parLeft - parThickness), GearBase.FormatUS(-vcTop),
                    GearBase.FormatUS(parLeft), GearBase.FormatUS(-vcTop),
                    GearBase.FormatUS(parLeft), GearBase.FormatUS(vcTop));
            }

            return Result;
        }

        /// <summary>
        /// Makes parLines + 1 evenly spaced lines whose indices start at 0. For example, parResY 80
        /// with parLines 4 gives tops at 0, 20, 40, 60 and 80 before centring.
        /// </summary>
        public static string[] HorizontalGrid(
            double parResX, double parResY, int parLines,
            double parThickness)
        {
            string[] Result = new string[2];
            
            double vcNextScaleY = parResY / parLines;

            for (int vcIdx = 0; vcIdx <= parLines; vcIdx++)
            {
                Result[0] += HorizontalLine(parResX, parResY, vcIdx * vcNextScaleY, parThickness);
                Result[1] += LineTriangles(vcIdx * 4);
            }

            return Result;
        }

        /// <summary>
        /// This public form draws from -parSizeX to parSizeX at a fixed parPosY, with the thickness
        /// going upwards and no centring.
        /// </summary>
        public static string HorizontalLine(
            double parSizeX, double parPosY, 
            double parThickness)
        {
            return string.Format("{0},{1},0 {2},{3},0 {4},{5},0 {6},{7},0 ",
                        GearBase.FormatUS(-parSizeX), GearBase.FormatUS((parPosY + parThickness)),
                        GearBase.FormatUS(-parSizeX), GearBase.FormatUS(parPosY),
                        GearBase.FormatUS(parSizeX), GearBase.FormatUS(parPosY),
                        GearBase.FormatUS(parSizeX), GearBase.FormatUS((parPosY + parThickness)));
                
        }

        /// <summary>
        /// Works like VerticalLine on the y axis: lines below centre grow up by the thickness and
        /// the rest grow down, so the lines at 0 and parResY stay within ±parResY/2.
        /// </summary>
        private static string HorizontalLine(
            double parResX, double parResY, 
            double parTop, double parThickness)
        {
            string Result;
            double vcLeft = parResX / 2;

            parTop -= parResY / 2;

            if (parTop < 0)
            {
                Result = string.Format("{0},{1},0 {2},{3},0 {4},{5},0 {6},{7},0 ",
                    GearBase.FormatUS(-vcLeft), GearBase.FormatUS((parTop + parThickness)),
                    GearBase.FormatUS(-vcLeft), GearBase.FormatUS(parTop),
                    GearBase.FormatUS(vcLeft), GearBase.FormatUS(parTop),
                    GearBase.FormatUS(vcLeft), GearBase.FormatUS((parTop + parThickness)));
            }
            else
            {
                Result = string.Format("{0},{1},0 {2},{3},0 {4},{5},0 {6},{7},0 ",
                    GearBase.FormatUS(-vcLeft), GearBase.FormatUS(parTop),
                    GearBase.FormatUS(-vcLeft), GearBase.FormatUS((parTop - parThickness)),
                    GearBase.FormatUS(vcLeft), GearBase.FormatUS((parTop - parThickness)),
                    GearBase.FormatUS(vcLeft), GearBase.FormatUS(parTop));
            }
            
            return Result;
        }

        /// <summary>
        /// Covers the quad whose four vertices start at parInitIndex; for example, 8 gives "8,9,10
        /// 8,10,11".
        /// </summary>
        public static string LineTriangles(int parInitIndex)
        {
            return string.Format("{0},{1},{2} {3},{4},{5} ",
                    parInitIndex, parInitIndex + 1, parInitIndex + 2,
                    parInitIndex, parInitIndex + 2, parInitIndex + 3);
        }
        
        /// <summary>
        /// parSizeY is a fraction of parResY measured from parZeroPos. For example, parResY 200,
        /// parZeroPos 10 and parSizeY 0.5 give a top at 110.
        /// </summary>
        public static string PrimitiveBar(
            double parResY, double parLeft, double parSizeX,
            double parZeroPos, double parSizeY, double parSizeZ)
        {
            string Result = "";

            try
            {
                parSizeY *= parResY;
                parSizeY += parZeroPos;

                parSizeZ /= 2;

                // A negative value draws the bar below the zero line. Both branches list the
                // higher edge first, so the vertex order matches the one index list that
                // PrimitiveBarTriangle gives.
                if (parSizeY < parZeroPos)
                {
                    Result = string.Format("{0},{1},Z {2},{3},Z {4},{5},Z {6},{7},Z ",
                        GearBase.FormatUS(parLeft), GearBase.FormatUS(parZeroPos),
                        GearBase.FormatUS(parLeft), GearBase.FormatUS(parSizeY),
                        GearBase.FormatUS((parLeft + parSizeX)), GearBase.FormatUS(parSizeY), 
                        GearBase.FormatUS((parLeft + parSizeX)), GearBase.FormatUS(parZeroPos));
                }
                else
                {
                    Result = string.Format("{0},{1},Z {2},{3},Z {4},{5},Z {6},{7},Z ",
                        GearBase.FormatUS(parLeft), GearBase.FormatUS(parSizeY),
                        GearBase.FormatUS(parLeft), GearBase.FormatUS(parZeroPos),
                        GearBase.FormatUS((parLeft + parSizeX)), GearBase.FormatUS(parZeroPos),
                        GearBase.FormatUS((parLeft + parSizeX)), GearBase.FormatUS(parSizeY));
                }
                
                // The Z placeholder becomes -parSizeZ/2 for vertices 0 to 3 and +parSizeZ/2 for
                // vertices 4 to 7, giving the eight corners of the box.
                Result = Result.Replace("Z", GearBase.FormatUS(-parSizeZ)) +
                         Result.Replace("Z", GearBase.FormatUS(parSizeZ));
            }
            catch (System.Exception ex)
            {
                GearPlatform.ShowException(ex, Name, "PrimitiveBar");
            }

            return Result;
        }

        /// <summary>
        /// Six quads with two triangles each: front 0-3, top 0/3/4/7, left 0/1/4/5, bottom 1/2/5/6,
        /// back 4-7 and right 2/3/6/7. Together they close the box that PrimitiveBar builds.
        /// </summary>
        public static string PrimitiveBarTriangle()
        {
            return "0 1 2 0 2 3  " +
                   "0 4 7 0 7 3  " +
                   "4 0 1 4 1 5  " +
                   "1 5 6 1 6 2  " +
                   "4 5 6 4 6 7  " +
                   "7 6 2 7 2 3";
        }
    }
}
