/*
 * Runs a reading mode that tilts the face at position 0 step by step and moves the camera
 * vertically to follow it. The constructor reads the mode, angle range and step count from the
 * app's key values. ModeStart brings a face to position 0, builds the settings table and sets the
 * angle increment and margin. SetPageMargin derives the face height and camera Z. Each Step moves
 * the step index, face angle and camera Y within the bounds from CalcCamPosY. ModeEnd resets the
 * rotation and switches the mode off.
 */
namespace HyperBook.Common {
    using System;

    using SOLLALIX.Axis_Core;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Axis_Flatland;
    using SOLLALIX.Cube_3D;
    using SOLLALIX.Cube_AppXml;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Model_Collection;
    using SOLLALIX.Model_Core;
    using SOLLALIX.Platform_2D;
    using SOLLALIX.Platform_3D;

    internal class PortraitViewer {
        const string Name = "PortraitViewer";

        InteractWorkScene ndHyperScene { get; set; }
        AxisViewPort axViewPort { get { return ndHyperScene.axViewPort; } }
        DiceFace ndCurrentFace { get { return axViewPort.ndCurrentFace; } }
        HyperApplication ndHyperApp { get { return ndHyperScene.ndHyperApp; } }
        RawKeyValue ndKeyValue { get { return ndHyperApp.ndKeyValue; } }
        RackFace rcFace { get { return ndHyperScene.rcFace; } }

        LandScreen ndScreen { get { return ndHyperScene.ndScreen; } }
        double atFaceHeight;
        double atFaceMargin;
        double atFaceAngleIni;
        double atFaceAngleEnd;
        double atFaceAngleInc;
        double atFaceAngle;
        double atCamPosZ;
        double atCamTan;
        double atCamPosYBottom;
        double atCamPosYCur = 0;
        double atCamPosYInc;

        /// <summary>
        /// atStepCur stays between 0 and atStepMax while stepping. -1 marks a fresh start, so the
        /// first Step computes the camera bounds.
        /// </summary>
        int atStepMax;
        internal int atStepCur { get; set; }
        internal bool atEnableMargin { get; set; } = false;

        const double c_FieldOfViewY = 13.05525;
        RawPoint atResolution { get { return axViewPort.atResolution; } }

        const string c_portraitmode = "PortraitMode";
        const string c_angleini = "PortraitAngleIni";
        const string c_angleend = "PortraitAngleEnd";
        const string c_anglestp = "PortraitSteps";

        internal EnumReadMode atMode { get; private set; }
        internal LandDataTable ndLandTable { get; private set; }
        RawRow ndRow { get; set; }

        internal bool ModeStart() {
            bool rzResult = false; int rzUpDown = 0;
            try {
                // atMode changes after construction only in ModeEnd, which sets None, so once
                // ModeEnd has run this instance no longer starts.
                if(atMode == EnumReadMode.None)
                    return rzResult;
                atStepCur = -1;
                // Shifts the faces so position 0 falls within their range, e.g. a first position
                // of 3 shifts by -3 and a last position of -2 shifts by 2.
                if(rcFace.FirstPosition() > 0)
                    rzUpDown = -rcFace.FirstPosition();
                else if(rcFace.LastPosition() < 0)
                    rzUpDown = -rcFace.LastPosition();
                if(rzUpDown!= 0)
                    axViewPort.ChangeFacePosition(rzUpDown);
                axViewPort.SelectFace(rcFace.GetByPosition(0));
                if(!ndCurrentFace.Rotate(1, 0, 0, 0, 0))
                    return rzResult;
                // The table is built once and reused. CalcCamPosY writes into it, so it must exist
                // before the first Step.
                if(ndLandTable == null)
                    ndLandTable = CreateReadSettingsTable();
                rzResult = ReadSettings();
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "ModeStart");
            }
            return rzResult;
        }
        bool ReadSettings() {
            bool rzResult = false;
            try {
                // Example: angles 0 to 60 over 4 steps give 15 per step. Outside FullMode both
                // angles stay zero, so the increment is zero.
                atFaceAngleInc = (atFaceAngleEnd - atFaceAngleIni) / atStepMax;
                rzResult = SetPageMargin(new RawPoint(ndKeyValue.ValueDbl("ReadMargin"), 0));
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "ReadSettings");
            }
            return rzResult;
        }

        internal bool Step(int parDirection) { // -1 ou 1
            bool rzResult = false;
            try {
                if(atStepCur == -1)
                    CalcCamPosY(atCamPosZ);
                // Direction 1 lowers the index and -1 raises it, e.g. Step(-1) from step 2 goes to
                // 3. Past atStepMax the index is clamped and the call returns true without moving;
                // below 0 it is clamped to 0.
                atStepCur -= parDirection;
                if(atStepCur > atStepMax) {
                    atStepCur = atStepMax;
                    return true;
                } else if(atStepCur < 0)
                    atStepCur = 0;
                // Step 0 snaps to the top camera Y and the initial angle. Other steps shift both
                // by one increment, so Step(-1) raises the angle by atFaceAngleInc and lowers the
                // camera Y by atCamPosYInc.
                if(atStepCur == 0) {
                    atCamPosYCur = atCamPosYTop;
                    atFaceAngle = atFaceAngleIni;
                } else {
                    atFaceAngle -= (atFaceAngleInc * parDirection);
                    atCamPosYCur += (atCamPosYInc* parDirection);
                }
                ndCurrentFace.Rotate(1, 0, 0, -atFaceAngle, 300);
                // Camera Y is clamped between atCamPosYBottom and atCamPosYTop. X is kept from the
                // current camera position, and Z comes from SetPageMargin.
                if(atCamPosYCur > atCamPosYTop)
                    atCamPosYCur = atCamPosYTop;
                else if(atCamPosYCur < atCamPosYBottom)
                    atCamPosYCur = atCamPosYBottom;
                double[] rzTest = axViewPort.ViewPortInfo(sollalix_ViewPort.CameraPosition);
                rzResult = MoveCamera(new RawPoint3D(rzTest[0], atCamPosYCur, atCamPosZ), 45);
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "Step");
            }
            return rzResult;
        }

        double atCamPosYTop = -1;
        internal bool SetPageMargin(RawPoint parMousePos) {
            bool rzResult = false;
            try {
                // The margin is stored both under ReadMargin and in atFaceMargin. Example: a
                // resolution height of 1000 and a margin of 100 give a face height of 400 and a
                // camera Z of 200 divided by atCamTan.
                ndKeyValue["ReadMargin"] = atFaceMargin = parMousePos.X;
                atFaceHeight = atResolution.Y / 2 - atFaceMargin;
                atCamPosZ = (atFaceHeight/ 2) / atCamTan;
                // atCamPosYInc stays 0 until CalcCamPosY has run, so the bounds are recomputed
                // here only after stepping has begun.
                if(atCamPosYInc > 0) {
                    CalcCamPosY(atCamPosZ);
                }
                atEnableMargin = false;
                rzResult = true;
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "SetPageMargin");
            }
            return rzResult;
        }
        bool CalcCamPosY(double parCamPosZ) {
            bool rzResult = false;
            try {
                atCamPosYTop = DirectionUp();
                atCamPosYBottom = DirectionDown(parCamPosZ);
                // The Y range is split evenly over the steps. The top-to-bottom distance is saved
                // in a row labelled Desloc, which is created on the first call and updated on
                // later ones.
                atCamPosYInc = (atCamPosYTop - atCamPosYBottom) / atStepMax;
                if(ndRow == null) {
                    ndRow = ndLandTable.scRow.Create();
                    ndRow[0] = "Desloc";
                    ndRow.SaveRow();
                }
                ndRow[1] = atCamPosYTop - atCamPosYBottom;
                ndRow.SaveRow();
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "CalcCamPosY");
            }
            return rzResult;
        }
        double DirectionDown(double parCamPosZ) {
            double rzResult = 0; 
            try {
                double rzTopEnd = (atFaceHeight * AngleCos(atFaceAngleEnd));
                double rzTopY = (atFaceHeight * AngleSin(atFaceAngleEnd));
                double rzAtCamTan;
                // The formula depends on whether rzTopY is below half the face height. The result
                // is negated on return.
                if(rzTopY < atFaceHeight/2) {
                    rzAtCamTan = (rzTopY) * atCamTan;
                    rzResult = (rzTopEnd + rzAtCamTan) / 2;
                }  else {
                    rzAtCamTan = ((parCamPosZ - rzTopY) * atCamTan);
                    rzResult = rzAtCamTan + (rzTopEnd - rzAtCamTan * 2);
                }
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "DirectionDown");
            }
            return -(rzResult);
        }
        double DirectionUp() {
            double rzResult, rzCamPosYTop = 0;
            try {
                rzResult = (atFaceHeight * (1 - AngleCos(atFaceAngleIni))) + (atFaceHeight * AngleSin(atFaceAngleIni) * atCamTan);
                rzCamPosYTop = (atFaceHeight / 2) - rzResult;
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "DirectionUp");
            }
            return rzCamPosYTop;
        }

        bool MoveCamera(RawPoint3D parPoint3D, double parFieldOfView) {
            return axViewPort.ndCamera.MoveCamera(parPoint3D, parFieldOfView);
        }

        internal bool ModeEnd() {
            bool rzResult = false;
            try {
                axViewPort.ResetRotateY();
                axViewPort.SelectFace(rcFace.GetByPosition(0));
                atMode = EnumReadMode.None;
                rzResult = true;
            } catch(Exception ex) {
                ndScreen.ShowException(ex, Name, "ModeEnd");
            }
            return rzResult;
        }

        /// <summary>
        /// Each helper passes the angle divided by 360 to the matching GearAux function.
        /// </summary>
        double AngleSin(double parAngle) {
            return GearAux.ArcSin(parAngle / 360);
        }
        double AngleCos(double parAngle) {
            return GearAux.ArcCos(parAngle / 360);
        }
        double AngleTan(double parAngle) {
            return GearAux.ArcTan(parAngle / 360);
        }
        LandDataTable CreateReadSettingsTable() {
            LandDataTable rzResult;
            try {
                rzResult = ndHyperApp.CreateTable("Model3DInfo");
                RawKeyValue rzKeyVal = ndKeyValue;
                // Copies each key and value into Name/Value rows only when the table is created;
                // later key changes, such as ReadMargin, are not copied.
                foreach(String rzName in rzKeyVal.ArrayKey()) {
                    RawRow rzRow = rzResult.scRow.Create();
                    rzRow["Name"] = rzName;
                    rzRow["Value"] = rzKeyVal.Value(rzName);
                    rzRow.SaveRow();
                }
            } catch(Exception ex) {
                rzResult = null;
                ndScreen.ShowException(ex, Name, "CreateReadSettingsTable");
            }
            return rzResult;
        }

        internal PortraitViewer(InteractWorkScene parHyperScene) {
            ndHyperScene = parHyperScene;
            // Angles are read only in FullMode and stay zero otherwise. atCamTan is derived once,
            // from c_FieldOfViewY.
            atMode = ndKeyValue.ValueEnum<EnumReadMode>(c_portraitmode);
            atCamTan = AngleTan(c_FieldOfViewY);
            if(atMode == EnumReadMode.FullMode) {
                atFaceAngleIni = ndKeyValue.ValueDbl(c_angleini);
                atFaceAngleEnd = ndKeyValue.ValueDbl(c_angleend);
            }
            atStepMax = ndKeyValue.ValueInt(c_anglestp);
        }

        internal virtual void Close() {
            ndHyperScene = null;
            ndRow = null; 
            ndLandTable?.Close();
            ndLandTable = null;
        }
    }
}
