/*
 * Resolves the text of a res token, written as "name, baseName, assembly", into an entry of a
 * named resource set inside a named assembly. The instance methods split the text with
 * ResourceMatch and pass the parts to the static overloads. The static overloads load the
 * assembly, build a ResourceManager for the base name and fetch the entry. A missing entry or any
 * other failure is logged and surfaced as ResourceException, so callers get either a value or an
 * exception.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Common.Logging;

namespace Solrolin.Framework
{
	public class ResourceTokenResolver : IResourceTokenResolver
	{
		private static readonly ILog Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Example: "Greeting, My.Strings, MyAsm" gives resource "Greeting", basename "My.Strings"
		/// and assembly "MyAsm". Whitespace after each comma is skipped, but whitespace before a
		/// comma stays in the captured part. The assembly group runs to the end, so an assembly
		/// display name with its own commas stays whole.
		/// </summary>
		public static readonly Regex ResourceMatch = new Regex("(?<resource>[^,]+),\\s*(?<basename>[^,]+),\\s*(?<assembly>.+)", RegexOptions.Compiled);

		public string Token
		{
			// Key under which ResourceTokenResolverCollection stores this resolver, so "{res:
			// ...}" tokens reach it.
			get { return "res"; }
		}

		public object ResolveObject(string resource)
		{
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
			Contract.Requires<ArgumentException>(ResourceMatch.IsMatch(resource));
			Contract.Ensures(Contract.Result<object>() != null);

			try
			{
				Match match = ResourceMatch.Match(resource);
				string name = match.Groups[ResourceMatch.GroupNumberFromName("resource")].Value;
				string baseName = match.Groups[ResourceMatch.GroupNumberFromName("basename")].Value;
				string assemblyName = match.Groups[ResourceMatch.GroupNumberFromName("assembly")].Value;
				// Thrown inside the try, so it is logged and wrapped once more by the catch below.
				if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(baseName) || string.IsNullOrEmpty(assemblyName))
				{
					throw new ResourceException(Messages.ResourceResolver_ParseResourceToken_Object, name, baseName, assemblyName);
				}
				return ResolveObject(name, baseName, assemblyName);
			}
			catch (Exception exception)
			{
				Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, exception.Message.Replace("\r\n", "\r\n>>  ")), exception);
				throw new ResourceException(Messages.ResourceResolver_FailedToResolve_String, resource, exception);
			}
		}

		public Stream ResolveStream(string resource)
		{
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
			Contract.Requires<ArgumentException>(ResourceMatch.IsMatch(resource));
			Contract.Ensures(Contract.Result<Stream>() != null);

			try
			{
				Match match = ResourceMatch.Match(resource);
				string name = match.Groups[ResourceMatch.GroupNumberFromName("resource")].Value;
				string baseName = match.Groups[ResourceMatch.GroupNumberFromName("basename")].Value;
				string assemblyName = match.Groups[ResourceMatch.GroupNumberFromName("assembly")].Value;
				if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(baseName) || string.IsNullOrEmpty(assemblyName))
				{
					throw new ResourceException(Messages.ResourceResolver_ParseResourceToken_Stream, name, baseName, assemblyName);
				}
				return ResolveStream(name, baseName, assemblyName);
			}
			catch (Exception exception)
			{
				Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, exception.Message.Replace("\r\n", "\r\n>>  ")), exception);
				throw new ResourceException(Messages.ResourceResolver_FailedToResolve_String, resource, exception);
			}
		}

		public string ResolveString(string resource)
		{
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
			Contract.Ensures(Contract.Result<string>() != null);

			try
			{
				// Every name, base and assembly triple found in the text is replaced by its
				// string. Text with fewer than two commas does not match and is returned
				// unchanged.
				return ResourceMatch.Replace(resource, ReplaceResource);
			}
			catch (Exception exception)
			{
				Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, exception.Message.Replace("\r\n", "\r\n>>  ")), exception);
				throw new ResourceException(Messages.ResourceResolver_FailedToResolve_String, resource, exception);
			}
		}

		public static object ResolveObject(string resource, string baseName, string assemblyName)
		{
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(baseName));
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(assemblyName));
			Contract.Ensures(Contract.Result<object>() != null);

			try
			{
				// A new ResourceManager and an Assembly.Load by name happen on every call, and
				// nothing is kept between lookups.
				ResourceManager manager = new ResourceManager(baseName, Assembly.Load(assemblyName));
				// GetObject looks up the entry for the current UI culture, falling back through
				// parent cultures to the neutral resources.
				object value = manager.GetObject(resource);
				if (value == null)
				{
					// A missing entry is logged at debug level, and the throw is then caught by
					// this method's own catch. It therefore also appears as an error, wrapped in a
					// second ResourceException.
					Log.Debug(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_ResourceNotFound, resource, baseName, assemblyName));
					throw new ResourceException(Messages.ResourceResolver_FailedToResolve_String, resource, baseName, assemblyName);
				}
				return value;
			}
			catch (Exception exception)
			{
				Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, exception.Message.Replace("\r\n", "\r\n>>  ")), exception);
				throw new ResourceException(Messages.ResourceResolver_FailedToResolve_String, resource, baseName, assemblyName, exception);
			}
		}

		public static Stream ResolveStream(string resource, string baseName, string assemblyName)
		{
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(baseName));
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(assemblyName));

			try
			{
				ResourceManager manager = new ResourceManager(baseName, Assembly.Load(assemblyName));
				// GetStream returns null when no entry exists, which the next check turns into an
				// exception.
				UnmanagedMemoryStream stream = manager.GetStream(resource, CultureInfo.CurrentUICulture);
				if (stream == null)
				{
					Log.Debug(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_ResourceNotFound, resource, baseName, assemblyName));
					throw new ResourceException(Messages.ResourceResolver_FailedToResolve_String, resource, baseName, assemblyName);
				}
				return stream;
			}
			catch (Exception exception)
			{
				Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, exception.Message.Replace("\r\n", "\r\n>>  ")), exception);
				throw new ResourceException(Messages.ResourceResolver_FailedToResolve_String, resource, baseName, assemblyName, exception);
			}
		}

		public static string ResolveString(string resource, string baseName, string assemblyName)
		{
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(baseName));
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(assemblyName));

			try
			{
				ResourceManager manager = new ResourceManager(baseName, Assembly.Load(assemblyName));
				// Uses the current UI culture, as GetObject does above.
				string value = manager.GetString(resource);
				if (value == null)
				{
					Log.Debug(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_ResourceNotFound, resource, baseName, assemblyName));
					throw new ResourceException(Messages.ResourceResolver_FailedToResolveResource, resource, baseName, assemblyName);
				}
				return value;
			}
			catch (Exception exception)
			{
				Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, exception.Message.Replace("\r\n", "\r\n>>  ")), exception);
				throw new ResourceException(Messages.ResourceResolver_FailedToResolve_String, resource, baseName, assemblyName, exception);
			}
		}

		/// <summary>
		/// MatchEvaluator for ResolveString, and a null lookup result would leave the matched text
		/// in place.
		/// </summary>
		private static string ReplaceResource(Match match)
		{
			string name = match.Groups[ResourceMatch.GroupNumberFromName("resource")].Value;
			string baseName = match.Groups[ResourceMatch.GroupNumberFromName("basename")].Value;
			string assemblyName = match.Groups[ResourceMatch.GroupNumberFromName("assembly")].Value;
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(baseName) || string.IsNullOrEmpty(assemblyName))
			{
				throw new ResourceException(Messages.ResourceResolver_ParseResourceToken_String, name, baseName, assemblyName);
			}
			string value = ResolveString(name, baseName, assemblyName);
			return value ?? match.Groups[0].Value;
		}
	}
}
