/*
 * Finds the vignette for one rail product or a group of them by matching representation ids and
 * quantities against representation groups in SQLite. InitializeAsync caches every Vignette and
 * keeps the connection, which both FindVignetteAsync overloads query directly, so it has to run
 * first. Each overload maps representation id to quantity, queries candidate groups, and narrows
 * them by each group's full representation list. It then resolves that group's vignette from the
 * cache.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Catalog
{
	public class VignetteRepository : ISqliteRepository<IVignette>, IVignetteRepository
	{
		/// <summary>
		/// Null until InitializeAsync stores it; the lookups below query through it.
		/// </summary>
		SQLiteAsyncConnection _connection;

		List<Vignette> _vignettes = new List<Vignette>();

		/// <summary>
		/// Row shapes for the two queries; sqlite-net fills properties whose names match the
		/// selected columns.
		/// </summary>
		class RepresentationResult
		{
			public int IdRepresentationGroup { get; set; }
		}

		class RepresentationCheck
		{
			public int IdRepresentation { get; set; }

			public int RepresentationQuantity { get; set; }
		}

		#region IInfrastructureRepository impl

		public Task<IVignette> FindByIdAsync(int id)
		{
			return Task.FromResult(_vignettes.Where(vignette => vignette.Id == id).FirstOrDefault() as IVignette);
		}

		public async Task<IVignette> FindVignetteAsync(IRailProduct railProduct)
		{
			// One product counts as its representation at quantity 1, so the map has a single
			// entry and the loop below adds exactly one join.
			var representations = new Dictionary<int, int>();
			representations.Add(railProduct.Product.IdRepresentation, 1);

			string sql = "SELECT DISTINCT rg.IdRepresentationGroup FROM RepresentationGroup rg ";
			var parameters = new List<object>();

			foreach (var r in representations)
			{
				sql = sql + "INNER JOIN RepresentationGroupRepresentation rgr ON rg.IdRepresentationGroup = rgr.IdRepresentationGroup AND rgr.RepresentationQuantity = ? AND rgr.IdRepresentation = ? ";
				parameters.Add(r.Value);
				parameters.Add(r.Key);
			}

			// HAVING compares the joined row count per group with the number of map entries, here
			// 1.
			sql = sql + "GROUP BY rg.IdRepresentationGroup HAVING COUNT(rg.IdRepresentationGroup) = ?";
			parameters.Add(representations.Keys.Count);

			List<RepresentationResult> results = await _connection.QueryAsync<RepresentationResult>(sql, parameters.ToArray());
			int idRepresentationGroup = 0;
			// A single candidate is taken as is. With none or several, each group's full list is
			// checked, and the first group holding only map entries at their exact quantities
			// wins; if nothing passes, the group id stays 0.
			if (results.Count == 1)
				idRepresentationGroup = results.FirstOrDefault().IdRepresentationGroup;
			else
			{
				foreach (var res in results)
				{
					var allRepresentations = await _connection.QueryAsync<RepresentationCheck>("SELECT IdRepresentation, RepresentationQuantity FROM RepresentationGroupRepresentation WHERE IdRepresentationGroup = ?", res.IdRepresentationGroup);

					bool valid = true;
					foreach (var item in allRepresentations)
					{
						if (representations.ContainsKey(item.IdRepresentation))
						{
							if (representations[item.IdRepresentation] != item.RepresentationQuantity)
								valid = false;
						}
						else
							valid = false;
					}

					if (valid)
					{
						idRepresentationGroup = res.IdRepresentationGroup;
						break;
					}
				}
			}

			int idVignette = await _connection.ExecuteScalarAsync<int>("SELECT IdVignette FROM RepresentationGroupVignette WHERE IdRepresentationGroup = ?", idRepresentationGroup);

			return await FindByIdAsync(idVignette);
		}

		/// <summary>
		/// Returns null for a missing group or product list. An empty product list reaches the
		/// query with an empty OR chain and ends at group id 0.
		/// </summary>
		public async Task<IVignette> FindVignetteAsync(IRailProductGroup railProductGroup)
		{
			if (railProductGroup == null || railProductGroup.RailProducts == null)
				return null;

			var representations = new Dictionary<int, int>();
			// Counts products per representation; for example, representations 7, 7, 9 give {7: 2,
			// 9: 1}.
			foreach (var item in railProductGroup.RailProducts)
			{
				if (!representations.ContainsKey(item.Product.IdRepresentation))
					representations.Add(item.Product.IdRepresentation, 1);
				else
					representations[item.Product.IdRepresentation]++;
			}


			string sql = "SELECT DISTINCT rg.IdRepresentationGroup FROM RepresentationGroup rg ";
			var parameters = new List<object>();

			// The leading 0 starts the OR chain so each entry can append its own OR term. For {7:
			// 2, 9: 1} the parameters are 2, 7, 1, 9, then 2 for HAVING, so a group must have two
			// matching rows.
			sql = sql + "INNER JOIN RepresentationGroupRepresentation rgr ON rg.IdRepresentationGroup = rgr.IdRepresentationGroup AND (0 ";
			foreach (var r in representations)
			{
				sql = sql + "OR (rgr.RepresentationQuantity = ? AND rgr.IdRepresentation = ?) ";
				parameters.Add(r.Value);
				parameters.Add(r.Key);
			}
			sql = sql + ") ";

			sql = sql + "GROUP BY rg.IdRepresentationGroup HAVING COUNT(rg.IdRepresentationGroup) = ?";
			parameters.Add(representations.Keys.Count);


			List<RepresentationResult> results = await _connection.QueryAsync<RepresentationResult>(sql, parameters.ToArray());
			int idRepresentationGroup = 0;
			if (results.Count == 1)
				idRepresentationGroup = results.FirstOrDefault().IdRepresentationGroup;
			else
			{
				foreach (var res in results)
				{
					var allRepresentations = await _connection.QueryAsync<RepresentationCheck>("SELECT IdRepresentation, RepresentationQuantity FROM RepresentationGroupRepresentation WHERE IdRepresentationGroup = ?", res.IdRepresentationGroup);

					bool valid = true;
					foreach (var item in allRepresentations)
					{
						if (representations.ContainsKey(item.IdRepresentation))
						{
							if (representations[item.IdRepresentation] != item.RepresentationQuantity)
								valid = false;
						}
						else
							valid = false;
					}

					if (valid)
					{
						idRepresentationGroup = res.IdRepresentationGroup;
						break;
					}
				}
			}

			int idVignette = await _connection.ExecuteScalarAsync<int>("SELECT IdVignette FROM RepresentationGroupVignette WHERE IdRepresentationGroup = ?", idRepresentationGroup);

			return await FindByIdAsync(idVignette);
		}

		public Task<IEnumerable<IVignette>> GetAllAsync()
		{
			return Task.FromResult(_vignettes.Select(vignette => vignette as IVignette));
		}

		public async Task InitializeAsync(SQLiteAsyncConnection connection)
		{
			_vignettes = await connection.Table<Vignette>().ToListAsync();
			_connection = connection;
		}
		#endregion
	}
}
