using System;
using System.Collections.Generic;
using System.Text;
using MeltaZo.Encrypto.Access.Utilities;
using System.Xml;
using System.IO;

namespace MeltaZo.Encrypto.Access
{
	public class EncryptoLicense
	{
		/// <summary>
		/// There is no setter, so XmlSerializer adds loaded items to this existing list through the
		/// getter.
		/// </summary>
		private List<CredentialItem> _credentialItems = new List<CredentialItem>();

		public List<CredentialItem> CredentialItems
		{
			get
			{
				return _credentialItems;
			}
		}

		public EncryptoLicense()
		{
		}

		/// <summary>
		/// The file holds two base64 layers. Its text decodes to SignedLicense XML, and the Data
		/// element of that decodes to the serialized license. A missing file, bad base64 or
		/// malformed XML throws to the caller.
		/// </summary>
		public static EncryptoLicense Load( string fileName )
		{
			XmlDocument licenseDoc = new XmlDocument();

			if ( LoadLicenseFile( licenseDoc, fileName ) )
			{
				// XmlSerializer names the root after the class, so renaming EncryptoLicense
				// changes the element sought here. If it is absent, the call returns null and
				// OuterXml throws.
				XmlNode credsElement = licenseDoc.SelectSingleNode( "EncryptoLicense" );

				return ( EncryptoLicense )XmlSerialize.DeserializeString( credsElement.OuterXml, typeof( EncryptoLicense ) );
			}
			else
				return null;
		}

		public void Save( string fileName )
		{
			SaveLicense( this, fileName );
		}


		/// <summary>
		/// Loads the license file into the given XmlDocument.  The data is base64 decoded before loading the license file.
		/// </summary>
		/// <param name="doc">XmlDocument that is loaded with info from the License File.</param>
		/// <returns>Returns whether or not the file could actually be loaded.</returns>
		private static bool LoadLicenseFile( XmlDocument doc, string fileName )
		{
			// read in the license file
			ASCIIEncoding encoding = new ASCIIEncoding();

			string licenseString;
			using ( StreamReader reader = File.OpenText( fileName ) )
				licenseString = reader.ReadToEnd();

			// convert the license file back to what it was right after serializing the EncryptoLicense class.
			byte[] signedLicenseBytes = Convert.FromBase64String( licenseString );
			// ASCII decoding must match SaveDocument; any non-ASCII character becomes '?' when
			// saved.
			string signedLicense = encoding.GetString( signedLicenseBytes );

			// now we have the signed license.  Create an xml document out of it so we can pull out the license itself.
			XmlDocument signedLicenseDoc = new XmlDocument();
			// A null resolver stops the parser from fetching external DTDs or entities referenced
			// by the file.
			signedLicenseDoc.XmlResolver = null;
			signedLicenseDoc.LoadXml( signedLicense );
			// Only Data is read; Signature and PublicKey play no part in loading.
			XmlNode dataElement = signedLicenseDoc.SelectSingleNode( "SignedLicense/Data" );

			// convert it from the base64 to the actually serialized license.
			byte[] licenseBytes = Convert.FromBase64String( dataElement.InnerText );
			doc.XmlResolver = null;
			doc.LoadXml( encoding.GetString( licenseBytes ) );

			return true;
		}


		/// <summary>
		/// Serializes the EncryptoLicense, puts it into a wrapper xml structure,
		/// then saves it to the licenseFile.
		/// </summary>
		/// <param name="license">License object to be serialized.</param>
		private static void SaveLicense( EncryptoLicense license, string fileName )
		{
			// serialize the license object
			string licenseString = XmlSerialize.Serialize( license );

			// now we have an xml document serialized from the license class
			XmlDocument doc = new XmlDocument();
			doc.LoadXml( licenseString );

			// save to file.
			SaveDocument( doc, fileName );
		}

		private static void SaveDocument( XmlDocument doc, string fileName )
		{
			// the license document is stored base64 encoded in the Data element.
			ASCIIEncoding encoding = new ASCIIEncoding();
			byte[] stringBytes = encoding.GetBytes( doc.OuterXml );


			// build up the signed license
			// this element will be like:
			//		<SignedLicense>
			//			<Data></Data>
			//			<Signature></Signature>
			//			<PublicKey></PublicKey>
			//		</SignedLicense>
			XmlDocument signedLicenseDoc = new XmlDocument();
			XmlElement rootElement = signedLicenseDoc.CreateElement( "SignedLicense" );
			signedLicenseDoc.AppendChild( rootElement );
			XmlElement dataElement = signedLicenseDoc.CreateElement( "Data" );
			// Every 3 bytes become 4 base64 characters, so a 300-byte license gives 400 characters
			// here.
			dataElement.InnerText = Convert.ToBase64String( stringBytes );
			XmlElement sigElement = signedLicenseDoc.CreateElement( "Signature" );
			XmlElement certElement = signedLicenseDoc.CreateElement( "PublicKey" );

			rootElement.AppendChild( dataElement );
			// Signature and PublicKey are written empty.
			rootElement.AppendChild( sigElement );
			rootElement.AppendChild( certElement );

			// save to file
			string licString = signedLicenseDoc.OuterXml;

			// now base64 encode the license file so the user can't modify it with a text editor.
			byte[] licBytes = encoding.GetBytes( licString );
			// CreateText overwrites any existing file. The trailing newline from WriteLine is
			// whitespace that FromBase64String ignores on load.
			using ( StreamWriter writer = File.CreateText( fileName ) )
				writer.WriteLine( Convert.ToBase64String( licBytes ) );
		}
	}
}
