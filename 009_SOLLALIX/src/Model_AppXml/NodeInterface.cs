using SOLLALIX.Model_Core;
using System;
using SOLLALIX.Model_Xml;
using SOLLALIX.Model_Const;

namespace SOLLALIX.Model_AppXml
{
    // Property Definition
    // =========================================
    /// <summary>Node with interface settings used by app.</summary>
    public class NodeInterface : RawXml
    {
        const string Name = "NodeInterface";
        #region "Attributes"
        internal const string c_id = "id";
        const string c_flattype = "FlatType";
        const string c_styleselect = "StyleSelect";
        const string c_stylenormal = "StyleNormal";
        const string c_nodetype = "NodeType";
        public const string c_node = "NodeInterface";

        /// <summary>Unique identifier</summary>
        public string atId { get => ValueStr(c_id); set => SetValue(c_id, value); }

        /// <summary>Node type.</summary>
        public string atNodeType { get => ValueStr(c_nodetype); set => SetValue(c_nodetype, value); }

        /// <summary>Flat type to change behaviour <see cref="sollalix_Flat"/>.</summary>
        public sollalix_Flat atFlatType { get => ValueEnum<sollalix_Flat>(c_flattype); set => SetValue(c_flattype, value); }

        /// <summary>Style to active menu</summary>
        public string atStyleSelect { get => ValueStr(c_styleselect); set => SetValue(c_styleselect, value); }

        /// <summary>Style to normal menu</summary>
        public string atStyleNormal { get => ValueStr(c_stylenormal); set => SetValue(c_stylenormal, value); }
        #endregion

        //**********
        //Public or other internal function
        //**********
        /// <summary>Converter node to Xaml object</summary>
        public T GetXaml<T>() where T : RawXml
        {
            // The node's inner content is parsed as a new XML document, and T is created from it
            // by reflection.
            return GearReflection.CreateRawXml<T>(new RawXml(atContent, sollalix_NodeType.XmlContent));
        }

        // Creator
        //=========================================
        /// <summary>Create a new instance using parRawXml.</summary>
        public NodeInterface(RawXml parRawXml) : base(parRawXml) { }
    }
}
