using System;

namespace FileConverter
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
	internal class myCommands
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal myCommands()
		{
		}
		
		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.Equals(null, resourceMan))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FileConverter.myCommands", typeof(myCommands).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string MyCommandLocal
		{
			get
			{
				return ResourceManager.GetString("MyCommandLocal", resourceCulture);
			}
		}

		internal static string MyLispFunctionLocal
		{
			get
			{
				return ResourceManager.GetString("MyLispFunctionLocal", resourceCulture);
			}
		}

		internal static string MyPickFirstLocal
		{
			get
			{
				return ResourceManager.GetString("MyPickFirstLocal", resourceCulture);
			}
		}

		internal static string MySessionCmdLocal
		{
			get
			{
				return ResourceManager.GetString("MySessionCmdLocal", resourceCulture);
			}
		}
	}

}
