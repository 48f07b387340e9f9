/*
 * Node of an installation tree with a NodeType, a Depth, a Parent and Children, an optional
 * outgoing index and meter slot guid, and a link to a rail product group. The group object is
 * JsonIgnore'd and its Guid is mirrored into RailProductGroupGuid, so JSON carries only the Guid.
 */
using System;
using System.Collections.Generic;
using DataLayer.Portable;
using DataLayer.Portable.Installation;
using Newtonsoft.Json;

namespace DataLayer.Storage.Installation
{
	public class TreeNode : BaseDataObject, ITreeNode
    {
        #region Fields

        private IRailProductGroup _railProductGroup;

		#endregion

		#region Properties

		[Obsolete("Please use NodeType property starting with v3.0.2 structure of the project.")]
		public string Label { get; set; }

		public NodeType NodeType { get; set; }

        public int Depth { get; set; }

        [JsonIgnore]
        public IRailProductGroup RailProductGroup
        {
            get
            {
                return _railProductGroup;
            }
            set
            {
                _railProductGroup = value;

                // Setting null clears the object but keeps the previous RailProductGroupGuid.
                if (null != value)
                {
                    RailProductGroupGuid = value.Guid;
                }
            }
        }
        
        public Guid RailProductGroupGuid { get; set; }
        
        /// <summary>
        /// JsonIgnore'd, so serialization walks the tree only downward through Children, and a
        /// deserialized node has a null Parent until it is set.
        /// </summary>
        [JsonIgnore]
        public ITreeNode Parent { get; set; }
        
        public IList<ITreeNode> Children { get; set; }
        
        public int? OutgoingIndex { get; set; }

        public Guid? GuidMeterSlot { get; set; }

		#endregion

		#region Constructors

		public TreeNode()
		{
		}

		#endregion
	}
}
