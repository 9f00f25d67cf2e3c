/*
 * Lists the three kinds a CredentialItem's Type can take.
 */
namespace MeltaZo.Encrypto.Access
{
	public enum CredentialType
	{
		Primary, Administrative, Custodial
	}
}
