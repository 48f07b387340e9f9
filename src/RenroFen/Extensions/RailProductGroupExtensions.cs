using System.Linq;
using System.Text;

using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

using MvvmCross;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the RailProductGroup extension.
	/// </summary>
	public static class RailProductGroupExtensions
	{
		/// <summary>
		/// Determines whether this instance is residual current breaker the specified railProductGroup.
		/// </summary>
		/// <returns><c>true</c> if this instance is residual current breaker the specified railProductGroup; otherwise, <c>false</c>.</returns>
		/// <param name="railProductGroup">Rail product group.</param>
		public static bool IsResidualCurrentBreaker(this IRailProductGroup railProductGroup)
		{
			// A missing product or one with Id 0 counts as no product, so every type check below
			// returns false for it.
			var product = railProductGroup.GetProduct();
			if (product == null || product.Id == 0)
			{
				return false;
			}

			// Only the two behaviours that include residual current protection qualify.
			return product.ElectricalBehavior == ProductElectricalBehaviorType.SectionalizerResidualCircuitBreaker
				|| product.ElectricalBehavior == ProductElectricalBehaviorType.MiniatureCircuitBreakerAndResidualCurrentCircuitBreaker;
		}

		/// <summary>
		/// Determines whether this instance is thermal magnetic circuit breaker the specified railProductGroup.
		/// </summary>
		/// <returns><c>true</c> if this instance is thermal magnetic circuit breaker the specified railProductGroup; otherwise, <c>false</c>.</returns>
		/// <param name="railProductGroup">Rail product group.</param>
		public static bool IsThermalMagneticCircuitBreaker(this IRailProductGroup railProductGroup)
		{
			var product = railProductGroup.GetProduct();
			if (product == null || product.Id == 0)
			{
				return false;
			}

			// The combined miniature and residual current breaker counts here as well as in the
			// residual current check.
			return product.ElectricalBehavior == ProductElectricalBehaviorType.MiniatureCircuitBreakerAndResidualCurrentCircuitBreaker
				|| product.ElectricalBehavior == ProductElectricalBehaviorType.MiniatureAndMoulidedCaseCircuitBreaker
				|| product.ElectricalBehavior == ProductElectricalBehaviorType.MiniatureCircuitBreaker
				|| product.ElectricalBehavior == ProductElectricalBehaviorType.MoulidedCaseCircuitBreaker;
		}

		/// <summary>
		/// Determines whether this instance is miniature circuit breaker the specified railProductGroup.
		/// </summary>
		/// <returns><c>true</c> if this instance is miniature circuit breaker the specified railProductGroup; otherwise, <c>false</c>.</returns>
		/// <param name="railProductGroup">Rail product group.</param>
		public static bool IsMiniatureCircuitBreaker(this IRailProductGroup railProductGroup)
		{
			var product = railProductGroup.GetProduct();
			if (product == null || product.Id == 0)
			{
				return false;
			}

			// Only the plain miniature breaker behaviour matches; combined kinds do not.
			return product.ElectricalBehavior == ProductElectricalBehaviorType.MiniatureCircuitBreaker;
		}

		/// <summary>
		/// Determines whether this instance is empty product.
		/// </summary>
		/// <returns><c>true</c> if this instance is empty product; otherwise, <c>false</c>.</returns>
		/// <param name="railProductGroup">Rail product group.</param>
		public static bool IsEmptyProduct(this IRailProductGroup railProductGroup)
		{
			// Unlike the type checks, a missing product or Id 0 answers true here.
			var product = railProductGroup.GetProduct();
			if (product == null || product.Id == 0)
			{
				return true;
			}

			// A product without an image file name is also treated as empty.
			return string.IsNullOrEmpty(product.ProductImageFileName);
		}

		/// <summary>
		/// Gets theproduct.
		/// </summary>
		/// <returns>The product.</returns>
		public static IProduct GetProduct(this IRailProductGroup railProductGroup)
		{
			// Only the first rail product of the group stands for the whole group's product.
			var railProduct = railProductGroup?.RailProducts?.FirstOrDefault();
			if (railProduct == null)
			{
				return null;
			}

			// Loads the product lazily from the repository and caches it on the rail product, so
			// later calls skip the lookup.
			if (railProduct.Product == null)
			{
				var productRepository = Mvx.IoCProvider.Resolve<IProductRepository>();
				railProduct.Product = productRepository.FindById(railProduct.IdProduct);
			}

			return railProduct.Product;
		}

		/// <summary>
		/// Set the rail position with its value.
		/// This method increases or decreases the other rails in the same group.
		/// </summary>
		/// <param name="railProductGroup">The RailProductGroup.</param>
		/// <param name="value">The value to change.</param>
		public static void SetRailPosition(this IRailProductGroup railProductGroup, decimal value)
		{
			// The offset is taken before the first position changes; computing it afterwards would
			// give zero.
			var difference = value - railProductGroup.GetRailPosition();

			// The first one takes only the value.
			railProductGroup.RailProducts.FirstOrDefault().RailPosition = value;
			// ToList forces the lazy Select to run; without it no other rail product would move.
			// Example: positions 0 and 17.5 set to 35 become 35 and 52.5.
			railProductGroup.RailProducts.Skip(1).Select(railProduct => railProduct.RailPosition = (railProduct.RailPosition + difference)).ToList();
		}

		/// <summary>
		/// Gets the rail position.
		/// </summary>
		/// <returns>The rail position.</returns>
		/// <param name="railProductGroup">Rail product group.</param>
		public static decimal GetRailPosition(this IRailProductGroup railProductGroup)
		{
			// Throws when the group has no rail products, since FirstOrDefault then returns null.
			return railProductGroup.RailProducts.FirstOrDefault().RailPosition;
		}

		/// <summary>
		/// Gets the rail position in module.
		/// </summary>
		/// <returns>The rail position in module.</returns>
		/// <param name="railProductGroup">Rail product group.</param>
		public static decimal GetRailPositionInModule(this IRailProductGroup railProductGroup)
		{
			// One module is 17.5 position units; a position of 35 gives module 2.
			return railProductGroup.GetRailPosition() / (decimal)17.5;
		}

		/// <summary>
		/// Get the rail product group circuit name.
		/// </summary>
		/// <returns>The circuit name.</returns>
		/// <param name="railProductGroup">Rail product group.</param>
		/// <param name="isWithPrefix">If set to <c>true</c> is with prefix.</param>
		public static string GetCircuitName(this IRailProductGroup railProductGroup, bool isWithPrefix = true)
		{
			// Result form: optional indent, marking, then caliber, appliance text and location
			// each joined by " - ", skipping empty parts.
			StringBuilder circuitName = new StringBuilder();

			var separator = " - ";

			if (isWithPrefix)
			{
				// The prefix is four spaces of indentation.
				circuitName.Append("    ");
			}

			// A null MarkingSort is written as nothing, so only the number remains.
			circuitName.Append($"{railProductGroup.MarkingSort ?? string.Empty}{railProductGroup.MarkingNumber}");

			// If there is a caliber, add it with the separator and the caliber unit
			if (railProductGroup.GetProduct()?.Caliber.HasValue == true)
			{
				circuitName.Append(separator);
				circuitName.Append(railProductGroup.GetProduct().CaliberWithUnit);
			}

			if (!string.IsNullOrEmpty(railProductGroup.ApplianceText))
			{
				circuitName.Append(separator);
				circuitName.Append(railProductGroup.ApplianceText);
			}

			if (!string.IsNullOrEmpty(railProductGroup.Location))
			{
				circuitName.Append(separator);
				circuitName.Append(railProductGroup.Location);
			}

			return circuitName.ToString();
		}
	}
}
