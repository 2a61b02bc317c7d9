/*
 * Creates stellar models from a proposal. Both methods build a MainSequenceStellarModel and differ
 * only in whether the 2MASS photometry flag is passed.
 */
using System.Xml.Serialization;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double.Solvers;
using MathNet.Numerics.LinearAlgebra.Double.Factorization;


namespace KepCurve
{
	public class StellarModelFactory
	{
		public StellarModelFactory()
		{ }

		public static StellarModel GenerateModel(StellarProposal proposal, bool from2MASSphotometry)
		{
			return new MainSequenceStellarModel(proposal, from2MASSphotometry);
		}
        

		public static StellarModel GenerateInitialModel(StellarProposal proposal)
		{
			return new MainSequenceStellarModel(proposal);
		}
	}
}
