/*
 * Checks the license file format and the round trip. A helper saves a two-item license to a new
 * temp file. The tests then read that file as raw text, unwrapping its nested Base64 XML layers by
 * hand, or through Load, and also cover Load's failure cases.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using MeltaZo.Encrypto.Access;
using Xunit;

namespace MeltaZo.Encrypto.Access.Tests
{
	public class EncryptoLicenseTests
	{
		/// <summary>
		/// Each call writes to a fresh temp file, so tests share no state. The order,
		/// Administrative then Custodial, is what LoadReadsBackEveryItem expects.
		/// </summary>
		private static string SavedLicense()
		{
			EncryptoLicense license = new EncryptoLicense();
			license.CredentialItems.Add( new CredentialItem( CredentialType.Administrative, true, false, true ) );
			license.CredentialItems.Add( new CredentialItem( CredentialType.Custodial, false, true, false ) );

			string fileName = Path.GetTempFileName();
			license.Save( fileName );
			return fileName;
		}

		private static XmlDocument FromBase64( string text )
		{
			XmlDocument doc = new XmlDocument();
			// Used for both layers of the saved format: the outer SignedLicense line and the
			// EncryptoLicense XML stored as Base64 text in its Data element.
			doc.LoadXml( Encoding.ASCII.GetString( Convert.FromBase64String( text ) ) );
			return doc;
		}

		[Fact]
		public void SaveWritesSignedLicenseWrappingSerializedLicense()
		{
			string[] lines = File.ReadAllLines( SavedLicense() );

			Assert.Single( lines );
			XmlDocument signed = FromBase64( lines[0] );
			Assert.Equal( "SignedLicense", signed.DocumentElement.Name );
			Assert.Equal( string.Empty, signed.SelectSingleNode( "SignedLicense/Signature" ).InnerText );
			Assert.Equal( string.Empty, signed.SelectSingleNode( "SignedLicense/PublicKey" ).InnerText );

			XmlDocument license = FromBase64( signed.SelectSingleNode( "SignedLicense/Data" ).InnerText );
			Assert.Equal( "EncryptoLicense", license.DocumentElement.Name );
			Assert.Equal( 2, license.SelectNodes( "EncryptoLicense/CredentialItems/CredentialItem" ).Count );
		}

		[Fact]
		public void LoadReadsBackEveryItem()
		{
			EncryptoLicense license = EncryptoLicense.Load( SavedLicense() );

			Assert.Collection( license.CredentialItems,
				item =>
				{
					Assert.Equal( CredentialType.Administrative, item.Type );
					// The flags are compared as arrays in constructor order, so swapping Active,
					// Required or AllowQuestions shows up as a mismatch.
					Assert.Equal( new[] { true, false, true }, new[] { item.Active, item.Required, item.AllowQuestions } );
				},
				item =>
				{
					Assert.Equal( CredentialType.Custodial, item.Type );
					Assert.Equal( new[] { false, true, false }, new[] { item.Active, item.Required, item.AllowQuestions } );
				} );
		}

		[Fact]
		public void LoadFailsOnMissingOrNonBase64File()
		{
			// A Guid file name in the temp folder gives a path that does not exist. In the second
			// case the '<' characters make the Base64 decoding fail with FormatException.
			Assert.Throws<FileNotFoundException>( () => EncryptoLicense.Load( Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() ) ) );

			string fileName = Path.GetTempFileName();
			File.WriteAllText( fileName, "<not base64>" );
			Assert.Throws<FormatException>( () => EncryptoLicense.Load( fileName ) );
		}
	}
}
