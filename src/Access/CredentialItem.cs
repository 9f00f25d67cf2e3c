/*
 * Holds one credential entry for a license: a kind plus active, required and allow-questions
 * flags, each read and written through a property over its own field.
 */
using System;

namespace MeltaZo.Encrypto.Access
{
	public class CredentialItem
	{
		/// <summary>
		/// Defaults to Primary, so items built with no arguments keep that kind.
		/// </summary>
		private CredentialType _type = CredentialType.Primary;
		private bool _active;
		private bool _required;
		private bool _allowQuestions;

		/// <summary>
		/// XmlSerializer needs this parameterless constructor to rebuild items from license XML.
		/// </summary>
		public CredentialItem()
		{
		}

		public CredentialItem( CredentialType type, bool active, bool required, bool allowQuestions)
		{
			_type = type;
			_active = active;
			_required = required;
			_allowQuestions = allowQuestions;
		}

		public CredentialType Type
		{
			get
			{ 
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		public bool Active
		{
			get
			{
				return _active;
			}
			set
			{
				_active = value;
			}
		}

		public bool Required
		{
			get
			{
				return _required;
			}
			set
			{
				_required = value;
			}
		}

		public bool AllowQuestions
		{
			get
			{
				return _allowQuestions;
			}
			set
			{
				_allowQuestions = value;
			}
		}
	}
}
