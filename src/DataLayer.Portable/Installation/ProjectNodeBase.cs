/*
 * Base of project tree nodes: the node type is fixed at construction and child nodes are kept in a
 * list. HasChildren is left out of JSON and returns false when Children is null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace DataLayer.Portable.Installation
{
	public abstract class ProjectNodeBase
	{
		protected ProjectNodeBase(ProjectNodeType nodeType)
		{
			this.ProjectNodeType = nodeType;
		}

		public ProjectNodeType ProjectNodeType { get; protected set; }

		public List<ProjectNodeBase> Children { get; set; } = new List<ProjectNodeBase>();

		[JsonIgnore]
		public bool HasChildren => this.Children?.Any() ?? false;
	}
}
