/*
 * Exercises the XmlSerialize helpers through file and string round trips of CredentialItem,
 * including an ArrayList whose element type is passed as an extra type. It also checks the errors
 * for missing paths and the flag that drops the xmlns:xsi declaration.
 */
using System;
using System.Collections;
using System.IO;
using MeltaZo.Encrypto.Access;
using MeltaZo.Encrypto.Access.Utilities;
using Xunit;

namespace MeltaZo.Encrypto.Access.Tests
{
	public class XmlSerializeTests
	{
		private static string MissingPath()
		{
			// The Guid-named folder is never created, so any file path under it points into a
			// missing directory.
			return Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString(), "data.xml" );
		}

		[Fact]
		public void FileRoundTrip()
		{
			string fileName = Path.GetTempFileName();
			XmlSerialize.Serialize( fileName, new CredentialItem( CredentialType.Custodial, true, false, true ) );

			CredentialItem item = ( CredentialItem )XmlSerialize.Deserialize( fileName, typeof( CredentialItem ) );

			Assert.Equal( CredentialType.Custodial, item.Type );
			Assert.True( item.Active && item.AllowQuestions );
			Assert.False( item.Required );
		}

		[Fact]
		public void FileRoundTripOfCollectionWithExtraTypes()
		{
			string fileName = Path.GetTempFileName();
			// The same types array is passed to both calls, so the untyped ArrayList element is
			// written and read back as a CredentialItem.
			Type[] types = new Type[] { typeof( CredentialItem ) };
			ArrayList list = new ArrayList();
			list.Add( new CredentialItem( CredentialType.Administrative, true, true, false ) );
			XmlSerialize.Serialize( fileName, list, types );

			ArrayList read = ( ArrayList )XmlSerialize.Deserialize( fileName, typeof( ArrayList ), types );

			Assert.Equal( CredentialType.Administrative, Assert.IsType<CredentialItem>( Assert.Single( read ) ).Type );
		}

		[Fact]
		public void FileErrors()
		{
			// Output is captured because Serialize writes a failure message before the exception
			// reaches the test. The finally block restores the original writer even if the
			// assertion fails.
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut( output );
			try
			{
				Assert.Throws<DirectoryNotFoundException>( () => XmlSerialize.Serialize( MissingPath(), new CredentialItem() ) );
			}
			finally
			{
				Console.SetOut( console );
			}
			Assert.Contains( "Unable to serialize data", output.ToString() );

			// ThrowsAny accepts any IOException subtype, so only an I/O failure is required here,
			// not its exact type.
			Assert.ThrowsAny<IOException>( () => XmlSerialize.Deserialize( MissingPath(), typeof( CredentialItem ) ) );
		}

		[Fact]
		public void StringRoundTrip()
		{
			string message = XmlSerialize.Serialize( new CredentialItem( CredentialType.Administrative, false, true, false ) );

			CredentialItem item = ( CredentialItem )XmlSerialize.DeserializeString( message, typeof( CredentialItem ) );

			Assert.Equal( CredentialType.Administrative, item.Type );
			Assert.True( item.Required );
			Assert.False( item.Active || item.AllowQuestions );
		}

		[Fact]
		public void StringDefaultNamespacesAndNull()
		{
			Assert.DoesNotContain( "xmlns:xsi", XmlSerialize.Serialize( new CredentialItem(), null, true ) );
			Assert.Contains( "xmlns:xsi", XmlSerialize.Serialize( new CredentialItem(), null, false ) );
			Assert.Throws<ArgumentNullException>( () => XmlSerialize.Serialize( null ) );
		}
	}
}
