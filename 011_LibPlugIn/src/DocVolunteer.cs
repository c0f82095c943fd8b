/*
 * Runs a volunteer through a server-driven test flow inside a tabbed panel and keeps the answers
 * in one XML document per day. Load opens or creates that day's file, and Init shows a retry
 * button and calls ActRequest. ActRequest asks the server for the current step and storage key,
 * then downloads and shows the matching interface through SetInterface, which logs in first when
 * no session exists. A click on the OK action goes through ExecuteAction and ActOK to FillXml,
 * which copies the panel's fields into a sector node. PostForm then saves the file, sends it to
 * the server and marks the sector as sent.
 */
using System;

using SOLLALIX.Axis_Core;
using SOLLALIX.Cube_AppXml;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Platform_2D;
using SOLLALIX.Model_Exception;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Markup_Core;

namespace LibPlugIn
{
	public class DocVolunteer : RawXml
	{
		private const string Name = "DocVolunteer";
		private const string c_node = "DocVolunteer";
		private const string c_folder = "Volunteer";
		private const string c_ndprofile = "NodePerfil";
		private const string c_scprofile = "SectorPerfil";
		private const string c_scsatisfacao = "SectorSatisfacao";
		private const string c_sctask01 = "SectorTask01";
		private const string c_sctask02 = "SectorTask02";
		private const string c_sctask03 = "SectorTask03";
		private const string c_scsus = "SectorSUS";

		private const string c_pksession = "pkSession";
		private const string c_session = "SessionId";
		private const string c_status = "Status";

		#region hide
		/// <summary>
		/// Resolves the land scene for the project's current scene each time it is read, so the
		/// helpers below always follow the active scene.
		/// </summary>
		private LandScene ndLandCube
		{
			get { return AxisMundi.axScenery[AxisMundi.axProject.scWorkScene.atCurScene]; }
		}
		private AxisScenery axScenery
		{
			get { return ndLandCube.axScenery; }
		}
		private HyperApplication ndHyperApp
		{
			get { return ndLandCube.ndHyperApp; }
		}
		private LandScreen ndScreen
		{
			get { return ndLandCube.ndScreen; }
		}
		#endregion hide

		#region attribute
		public EnumFlow atStatus
		{
			get { return ValueEnum<EnumFlow>(c_status); }
			set { SetValue(c_status, value); }
		}
		public string atSessionId
		{
			get { return ValueStr(c_session); }
			private set { SetValue(c_session, value); }
		}
		/// <summary>
		/// Storage key from the server's test flow, kept in the document under "pkStorage" and sent
		/// with every posted form.
		/// </summary>
		private string atStorage
		{
			get { return ValueStr("pkStorage"); }
			set { SetValue("pkStorage", value); }
		}
		/// <summary>
		/// File path the document is saved to, taken from the command parameter in Init; it is not
		/// stored in the XML itself.
		/// </summary>
		private string atSaveTo
		{
			get; set;
		}
		private FlatTabbed ndTabbed
		{
			get; set;
		} 
		#endregion attribute

		#region private
		/// <summary>
		/// Registered for both mouse-click handlers by SetContent and Init, and dispatches on the
		/// clicked element's action name; any other action returns false.
		/// </summary>
		private bool ExecuteAction(DiceCommand parCommand)
		{
			bool ok = false;
			try
			{
				if (parCommand.atAction == "ActOK")
				{
					ok = ActOK();
					if (ok)
					{
						// The success text is written onto the label that was clicked.
						parCommand.ndElement.Parse<RawLabel>().SetValue("Formulário registrado com sucesso!");
					}
				}
				else if (parCommand.atAction == "ActRequest") { ok = ActRequest(); }
			}
			catch (Exception e) { ndScreen.ShowException(e, Name, "ExecuteAction"); }
			return ok;
		}
		/// <summary>
		/// Maps the current step to its sector node; None, GroupAB, Finished and NotStarted have no
		/// form and return false.
		/// </summary>
		private bool ActOK()
		{
			bool ok = false;
			try
			{
				switch (atStatus)
				{
					case EnumFlow.Profile: ok = FillXml(c_scprofile); break;
					case EnumFlow.Quis: ok = FillXml(c_scsatisfacao); break;
					case EnumFlow.Task_01: ok = FillXml(c_sctask01); break;
					case EnumFlow.Task_02: ok = FillXml(c_sctask02); break;
					case EnumFlow.Task_03: ok = FillXml(c_sctask03); break;
					case EnumFlow.SUS: ok = FillXml(c_scsus); break;
					default: break;
				}
			}
			catch (Exception e) { ndScreen.ShowException(e, Name, "ExecuteAction"); }
			return ok;
		}
		/// <summary>
		/// Builds the sector node for the current step from the visible form, or only re-posts it
		/// and asks for the next step if it already exists.
		/// </summary>
		private bool FillXml(string parSector)
		{
			bool ok = false;
			try
			{
				if (ExistNode(parSector))
				{
					ok = Repost(parSector);
					if (ok) { ok = ActRequest(); }
					return ok;
				}

				var w_xml = NodeCreate(parSector);
				w_xml.SetValue("DateTime", GearBase.GetDate());

				// The form fields are taken from the child at index 1 of the tab content, wrapped
				// as a panel.
				var w_panel = new RawPanel(new RawPanel(ndTabbed.GetContent())[1]);
				var w_array = w_panel.ArrayNode();
				RawGrid w_grd;
				RawLabel w_lbl;
				// Stays null until a "Node" label or the first grid value is seen, so grid values
				// before any such label go into the sector node itself.
				RawXml w_node = null;
				string w_value;
				foreach (var w_ele in w_array)
				{
					switch (w_ele.atType)
					{
						case sollalix_MarkupTag.Grid:
							w_grd = new RawGrid(w_ele);
							var w_item = new RawPanelKeyValue(w_ele);
							var w_list = w_item.ArrayKey();
							foreach (var w_k in w_list)
							{
								if (w_k.Length == 0) { continue; }
								w_value = w_item.ValueStr(w_k);
								if (w_value.Length == 0) { continue; }

								// A field still on the "0:(Nenhum)" choice is reported as missing
								// input, using the value of the item just before the field's
								// element index.
								if (GearAux.IsEqualStr(w_value, "0:(Nenhum)"))
								{

									int iIndex = w_grd.ElementIndex(w_grd[w_k]);
									ndLandCube.ndHyperApp.CreateException(hcStringTable.throw_input_required, w_item.ValueStr(iIndex - 1));
								}

								if (w_node == null) { w_node = w_xml; }
								w_node.SetValue(w_k, w_value);
							}
							break;
						case sollalix_MarkupTag.Label:
							w_lbl = w_ele.Parse<RawLabel>();
							// A label whose name starts with "Node" opens a child node with its
							// text as "Descricao", and the grid values after it are written there.
							if (w_lbl.atName.StartsWith("Node"))
							{
								w_node = w_xml.NodeAdd(w_lbl.atName);
								w_node.SetValue("Descricao", w_lbl.atValue);
							}
							break;
						default: break;
					}
				}

				NodeAdd(w_xml);
				ok = PostForm(w_xml);
			}
			catch (Exception e) { ndScreen.ShowException(e, Name, "FillXml"); }
			return ok;
		}
		/// <summary>
		/// True only when the step's sector node exists and has been sent, either earlier or by the
		/// re-post done here.
		/// </summary>
		private bool IsFilled(EnumFlow parProfile)
		{
			bool ok = false;
			switch (parProfile)
			{
				case EnumFlow.Profile: if (ExistNode(c_scprofile)) { ok = Repost(c_scprofile); } break;
				case EnumFlow.Quis: if (ExistNode(c_scsatisfacao)) { ok = Repost(c_scsatisfacao); } break;
				case EnumFlow.Task_01: if (ExistNode(c_sctask01)) { ok = Repost(c_sctask01); } break;
				case EnumFlow.Task_02: if (ExistNode(c_sctask02)) { ok = Repost(c_sctask02); } break;
				case EnumFlow.Task_03: if (ExistNode(c_sctask03)) { ok = Repost(c_sctask03); } break;
				case EnumFlow.SUS: if (ExistNode(c_scsus)) { ok = Repost(c_scsus); } break;
				default: break;
			}
			return ok;
		}
		/// <summary>
		/// Stops with false if no session can be obtained, since the group view and the posts both
		/// need the session id.
		/// </summary>
		private bool SetInterface(string parFileName)
		{
			bool ok = false;
			try
			{
				if (!SaveSession()) { return ok; }

				var w_xml = GearXml.ParseFile<SectorInterface>(parFileName);

				RawMarkup w_xaml;
				if(IsFilled(atStatus))
				{
					w_xaml = w_xml["FlatWait"].GetXaml<RawMarkup>();
				}
				else
				{
					// An interface file with no entries is deleted so the next retry downloads it
					// again.
					if (w_xml.ndCount == 0)
					{
						GearPath.FileDelete(parFileName);
						throw new Exception("O arquivo de interaces tinha um erro. Clique tentar novamente");
					}
					
					// The interface is picked by the step's ordinal, so Task_01 (3) takes the
					// entry at index 3.
					w_xaml = w_xml[(int)atStatus].GetXaml<RawMarkup>();
					if (atStatus == EnumFlow.GroupAB)
					{
						// In the GroupAB view, the session and group labels sit in the first child
						// of the third child.
						var w_node = w_xaml.GetNode(2).GetNode(0);
						w_node.FindByName<XamlLabel>("lblSession").atContent = atSessionId;

						string w_group = ValueStr("Group");
						if(w_group.Length > 0)
						{
							w_node.FindByName<XamlLabel>("lblGroup").atContent = w_group;
						}
					}
				}
				
				ok = SetContent(w_xaml);
			}
			catch (Exception e) { ndScreen.ShowException(e, Name, "SetInterface"); }
			return ok;
		}
		/// <summary>
		/// A non-empty "SavedAt" means the server already accepted the sector, so nothing is sent
		/// again.
		/// </summary>
		private bool Repost(string parSector)
		{
			bool ok = false;
			try
			{
				var w_xml = this[parSector];
				ok = w_xml.ValueLength("SavedAt") > 0;
				if (!ok) { ok = PostForm(w_xml); }
			}
			catch (Exception e) { ndScreen.ShowException(e, Name, "Repost"); }
			return ok;
		}
		/// <summary>
		/// Saves locally before posting so the answers are kept even if the post fails, then sends
		/// the whole document content, not only the given sector.
		/// </summary>
		private bool PostForm(RawXml parSector)
		{
			bool ok = false;
			try
			{
				Save(atSaveTo);

				var w_http = ndHyperApp.OpenEdgeHttp(null);

				var w_res = w_http.UxTest(atStorage, atSessionId, atNodeContent);
				if (w_res == null) { return ok; }

				// Only the reply message "Form Saved" counts as success; the sector is then
				// stamped with "SavedAt" and the file saved again.
				ok = w_res.ValueEquals("Message", "Form Saved");
				if (ok)
				{
					parSector.SetValue("SavedAt", GearBase.GetDate());
					ok = Save(atSaveTo);
				}
			}
			catch (Exception e) { ndScreen.ShowException(e, Name, "PostForm"); }
			return ok;
		}
		/// <summary>
		/// Returns true at once when a session id is already stored; otherwise logs in and stores
		/// the date, session key and id from the reply.
		/// </summary>
		private bool SaveSession()
		{
			bool ok = false;
			try
			{
				if (atSessionId.Length != 0) { return true; }

				var w_http = ndHyperApp.OpenEdgeHttp(null);
				RawXml w_res = w_http.RestAction<RawXml>(sollalix_WebAction.login, "");
				if(w_res != null)
				{
					SetValue("DateTime", w_res.ValueStr("DateTime"));
					SetValue(c_pksession, w_res.ValueStr(c_pksession));
					atSessionId = w_res.ValueStr(c_session);
					ok = Save(atSaveTo);
				}
			}
			catch (Exception e) { ndScreen.ShowException(e, Name, "SaveSession"); }
			return ok;
		}
		private bool ActRequest()
		{
			bool ok = false;
			try
			{
				var w_http = ndHyperApp.OpenEdgeHttp(null);
				XmlTestFlow w_flow = w_http.RestAction<XmlTestFlow>(sollalix_WebAction.testflow);
				if (w_flow == null) { return ok; }

				// The step and storage key from the server replace the stored ones before any view
				// is chosen.
				atStatus = w_flow.atStatus;
				atStorage = w_flow.atStorage;

				if (atStatus == EnumFlow.NotStarted)
				{
					SectorInterface w_info = w_http.GetFileXml<SectorInterface>(w_flow.atInterface);
					ok = SetContent(w_info["FlatNotStarted"].GetXaml<RawMarkup>());
					return ok;
				}
				
				if(atStatus == EnumFlow.GroupAB)
				{
					SetValue("Group", w_flow.GetGroup(atSessionId));
				}

				string w_fileName = w_flow.InterfaceFile(w_http, c_folder);

				if (w_fileName.Length > 0) { ok = SetInterface(w_fileName); }
			}
			catch(NodeException e)
			{
				ndScreen.ShowException(e, e.atName, e.atFunction);
			}
			catch (Exception e)
			{
				ndScreen.ShowException(e, Name, "ActRequest");
			}
			return ok;
		}
		/// <summary>
		/// Tab content is replaced, so the click handlers are wired again on the new content;
		/// success needs both steps to succeed.
		/// </summary>
		private bool SetContent(RawMarkup parInterface)
		{
			bool ok = false;
			try
			{
				if (ndTabbed.SetContent(parInterface))
				{
					ok = ndTabbed.GetContent().MouseClick
					(
						ExecuteAction,
						ExecuteAction
					);
				}
			}
			catch (Exception e) { ndScreen.ShowException(e, Name, "SetContent"); }
			return ok;
		}
		private bool Init(DiceCommand parCommand)
		{
			bool ok = false;
			try
			{
				ndTabbed = parCommand.GetFlat<FlatTabbed>();
				atSaveTo = parCommand.atParamString;

				// The placeholder button carries the "ActRequest" action, so while it is shown
				// each click calls ActRequest again.
				var w_lbl = new XamlLabel("ActRequest")
				{
					atStyle = "Button_WB_12",
					atContent = "Tentar Novamente",
					atMaxHeight = "80",
					atMaxWidth = "300"
				};
				ndTabbed.SetContent(w_lbl);

				ndTabbed.GetContent().MouseClick
				(
					ExecuteAction,
					ExecuteAction
				);

				ok = ActRequest();
			}
			catch (Exception e)	{ ndScreen.ShowException(e, Name, "Init"); }
			return ok;
		}
		#endregion private

		public DocVolunteer(RawXml parXml) : base(parXml)
		{
			// Defaults keep the status readable as None and the session id as an empty string,
			// which SaveSession checks by length.
			SetDefault(c_status, "None");
			SetDefault(c_session, "");
		}

		public static DocVolunteer Load(DiceCommand parCommand)
		{
			DocVolunteer w_doc;
			try
			{
				// One file per day, named "Test_" plus the date in yyyyMMdd form, so a restart on
				// the same day resumes the stored progress.
				string w_path = GearPath.PathTmp(c_folder);
				if(!GearPath.FolderExists(w_path)) { GearPath.FolderCreate(w_path); }
				
				w_path = GearPath.Combine(w_path,
					$"Test_{GearBase.GetDateStr("yyyyMMdd")}.xml");

				if (GearPath.FileExists(w_path))
				{
					w_doc = GearXml.ParseFile<DocVolunteer>(w_path);
					
				}
				else
				{
					w_doc = GearXml.CreateFile<DocVolunteer>(c_node);
				}

				parCommand.atParamString = w_path;
				// Returns null when Init fails, so the caller has to check the result.
				if (!w_doc.Init(parCommand)) { w_doc = null; }
			}
			catch { throw; }
			return w_doc;
		}
	}
	/// <summary>
	/// The ordinals are also indexes into the interface file read by SetInterface, so reordering
	/// members changes which view each step shows.
	/// </summary>
	public enum EnumFlow
	{
		None, //0
		Profile, //1
		Quis, //2
		Task_01, //3
		GroupAB, //4
		Task_02, //5
		Task_03, //6
		SUS, //7
		Finished, //8
		NotStarted //9
	}
}
