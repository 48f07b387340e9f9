using System;
using System.Collections.Generic;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Tree structure of the layout.
    /// </summary>
    public interface ITreeNode : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Obsolete since starting with v3.0.2.
        /// </summary>
        [Obsolete("Please use NodeType property starting with v3.0.2 structure of the project.")]
        string Label { get; set; }

        /// <summary>
        /// Gets or sets the node type of this structure.
        /// </summary>
        NodeType NodeType { get; set; }

        /// <summary>
        /// Level of the node in the tree, kept alongside Parent.
        /// </summary>
        int Depth { get; set; }

        IRailProductGroup RailProductGroup { get; set; }

        /// <summary>
        /// Guid of the linked rail product group, usable when the group object itself is not
        /// loaded.
        /// </summary>
        Guid RailProductGroupGuid { get; set; }

        /// <summary>
        /// Null for a root node.
        /// </summary>
        ITreeNode Parent { get; set; }

        IList<ITreeNode> Children { get; set; }

        /// <summary>
        /// Nullable: only set when the node stands for an outgoing.
        /// </summary>
        int? OutgoingIndex { get; set; }

        /// <summary>
        /// Nullable: only set when the node is tied to a meter slot.
        /// </summary>
        Guid? GuidMeterSlot { get; set; }
    }
}
