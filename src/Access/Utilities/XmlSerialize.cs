using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Security.Permissions;

namespace MeltaZo.Encrypto.Access.Utilities
{
	/// <summary>
	/// Static helpers only; the private constructor prevents instances. Each call builds a new
	/// XmlSerializer, and the optional types array names extra types it cannot infer from the
	/// object's own type.
	/// </summary>
	public sealed class XmlSerialize
	{
		private XmlSerialize() {}

		public static void Serialize( string filename, object dataGraph )
		{
			Serialize( filename, dataGraph, null );
		}

		[ FileIOPermissionAttribute( SecurityAction.Demand ) ]
		public static void Serialize( string filename, object dataGraph, Type[] types )
		{
			if (dataGraph == null)
			{
				throw new ArgumentNullException("dataGraph");
			}

			FileStream fs = null;
			StreamWriter writer = null;

			try
			{
				XmlSerializer serializer;
				
				if ( types == null )
					serializer = new XmlSerializer( dataGraph.GetType() );
				else
					serializer = new XmlSerializer( dataGraph.GetType(), types );

				// open or truncate file
				fs = File.Open( filename, FileMode.Create, FileAccess.Write );

				// create a text writer
				writer = new StreamWriter(fs);

				serializer.Serialize( writer, dataGraph );

			}
			catch(Exception)
			{
				// any type of exception print out a console message and pass it on to the caller
				Console.WriteLine("Unable to serialize data");
				// The bare throw rethrows with the original stack trace, and the console line is
				// the only other trace.
				throw;
			}
			finally
			{
				// ensure that the file close no matter what
				if (writer != null)
				{
					// Closing the writer flushes buffered XML and closes fs too; closing fs again
					// then has no effect.
					writer.Close();
				}
				if (fs != null)
				{
					fs.Close();
				}
			}
		}

		public static object Deserialize( string filename, Type type )
		{
			return Deserialize( filename, type, null );
		}

		[ FileIOPermissionAttribute( SecurityAction.Demand ) ]
		public static object Deserialize( string filename, Type type, Type[] types )
		{
			object obj = null;

			FileStream fs = null;
			StreamReader reader = null;
			// read from the file
			try
			{
				// create a file stream
				fs = File.Open(filename, FileMode.Open, FileAccess.Read);

				// create a reader to deserialize the data
				reader = new StreamReader(fs);

				// create an xml serializer
				XmlSerializer serializer;
				
				if ( types == null )
					serializer = new XmlSerializer( type );
				else
					serializer = new XmlSerializer( type, types );

				// deserialize the data
				obj = serializer.Deserialize(reader);
			}
			catch(Exception e)
			{
				// The full exception is printed, then rethrown unchanged.
				Console.WriteLine(e);
				throw;
			}
			finally
			{
				// close the reader
				if (reader != null)
				{
					reader.Close();
				}
				// close the file
				if (fs != null)
				{
					fs.Close();
				}
			}

			// return the results
			return obj;
		}

		public static string Serialize( object dataGraph )
		{
			return Serialize( dataGraph, null );
		}

		/// <summary>
		/// Meant to serialize a single object and return it in a string.
		/// </summary>
		/// <param name="dataGraph">
		/// Object to be serialized.
		/// </param>
		/// <param name="types"> 
		/// Types that are contained inside the object to be serialized.  For instance, if you were 
		/// serializing an ArrayList of Message objects, you would pass a single Message type to be
		/// serialized also.  This is mainly so that the XmlSerializer will know how to serialize the object.
		/// </param>
		/// <returns>
		/// String containing the serialized information.
		/// </returns>
		public static string Serialize( object dataGraph, Type[] types )
		{
			return Serialize( dataGraph, types, false );
		}

		/// <summary>
		/// When suppressDefaultNamespaces is true, the empty prefix mapping keeps xmlns:xsi and
		/// xmlns:xsd off the root element.
		/// </summary>
		public static string Serialize( object dataGraph, Type[] types, bool suppressDefaultNamespaces )
		{
			if (dataGraph == null )
				throw new ArgumentNullException( "dataGraph" );

			StringWriter writer = null;
			
			StringBuilder builder = new StringBuilder();

			try
			{
				XmlSerializer serializer;
				
				if ( types == null )
					serializer = new XmlSerializer( dataGraph.GetType() );
				else
					serializer = new XmlSerializer( dataGraph.GetType(), types );
			
				// StringWriter reports UTF-16, so the XML declaration says utf-16 whatever
				// encoding the string is later stored in.
				writer = new StringWriter( builder, CultureInfo.CurrentUICulture );
				if ( suppressDefaultNamespaces == true )
				{
					XmlSerializerNamespaces xns = new XmlSerializerNamespaces();
					xns.Add( string.Empty, string.Empty );
					serializer.Serialize( writer, dataGraph, xns );
				}
				else
					serializer.Serialize( writer, dataGraph );
			}
			finally
			{
				// The writer is still null if the XmlSerializer constructor threw. Unlike the file
				// overloads, nothing is printed; exceptions reach the caller directly.
				if ( writer != null )
					writer.Close();
			}

			return builder.ToString();
		}

		public static object DeserializeString( string message, Type type )
		{
			return DeserializeString( message, type, null );
		}

		/// <summary>
		/// A null message makes StringReader throw, and malformed XML makes Deserialize throw. The
		/// returned object must be cast by the caller.
		/// </summary>
		public static object DeserializeString( string message, Type type, Type[] types )
		{
			object obj = null;

			StringReader reader = null;

			// read from the string
			try
			{
				reader = new StringReader( message );
				XmlSerializer serializer;
				
				if ( types == null )
					serializer = new XmlSerializer( type );
				else
					serializer = new XmlSerializer( type, types );

				// deserialize the data
				obj = serializer.Deserialize( reader );
			}
			finally
			{
				// close the reader
				if (reader != null)
				{
					reader.Close();
				}
			}

			// return the results
			return obj;
		}
	}
}
