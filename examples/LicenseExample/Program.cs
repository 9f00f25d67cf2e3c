/*
 * Builds a license holding three credential items, saves it to the path given as the first
 * argument, then loads that file back and prints each item's type and three flags.
 */
using System;
using MeltaZo.Encrypto.Access;

namespace LicenseExample
{
	public class Program
	{
		public static void Main( string[] args )
		{
			EncryptoLicense license = new EncryptoLicense();
			license.CredentialItems.Add( new CredentialItem( CredentialType.Primary, true, true, false ) );
			license.CredentialItems.Add( new CredentialItem( CredentialType.Administrative, true, false, true ) );
			license.CredentialItems.Add( new CredentialItem( CredentialType.Custodial, false, false, false ) );
			// Needs at least one argument; with none, args[0] throws IndexOutOfRangeException
			// before anything is written.
			license.Save( args[0] );

			foreach ( CredentialItem item in EncryptoLicense.Load( args[0] ).CredentialItems )
				Console.WriteLine( "{0}: Active={1} Required={2} AllowQuestions={3}", item.Type, item.Active, item.Required, item.AllowQuestions );
		}
	}
}
