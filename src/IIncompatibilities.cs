namespace Siemens.Automation.CompatibilityCheck
{
	/// <summary>
	/// Information base that knows the incompatibility of two products.
	/// </summary>
	public interface IIncompatibilities
	{
		/// <summary>
		/// Gets the <see cref="CompatibilityCheck.Incompatibility">Incompatibility</see> of two products.
		/// </summary>
		/// <param name="product1">Information about the first product.</param>
		/// <param name="product2">Information about the second product.</param>
		/// <returns>Null if no compatibility issue is known; otherwise the finding.</returns>
		Incompatibility Incompatibility(ProductInfo product1, ProductInfo product2);
	}
}
