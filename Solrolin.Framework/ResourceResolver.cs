/*
 * Expands tokens of the form {token: text} by finding the resolver registered under the token name
 * and passing it the text. Object and stream lookups need the whole input to be one token. String
 * lookups rewrite every token found inside larger text and repeat until none remain. Failures are
 * logged and rethrown as ResourceException, while the three-argument overloads bypass tokens and
 * call ResourceTokenResolver's static lookups directly.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Common.Logging;

namespace Solrolin.Framework
{
	public static class ResourceResolver
	{
		private static readonly ILog Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Shared by every call, so resolvers added through ResolverCollection are used by all
		/// later lookups.
		/// </summary>
		private static readonly ResourceTokenResolverCollection Resolvers = new ResourceTokenResolverCollection
		{
			new ResourceTokenResolver(),
			new VersionTokenResolver()
		};

		/// <summary>
		/// Unanchored so it finds embedded tokens: in "Hi {res: Greeting, My.Strings, MyAsm}!" the
		/// token is "res" and the resource is "Greeting, My.Strings, MyAsm".
		/// </summary>
		private static readonly Regex TokenMatch = new Regex("\\{(?<token>[^:]+):\\s*(?<resource>[^}]+)\\s*\\}", RegexOptions.Compiled);

		/// <summary>
		/// Adds only anchors to TokenMatch, so its group numbers also index TokenMatch matches,
		/// which ReplaceToken relies on.
		/// </summary>
		public static readonly Regex TokenPattern = new Regex("^" + TokenMatch + "$", RegexOptions.Compiled);

		public static ResourceTokenResolverCollection ResolverCollection
		{
			get { return Resolvers; }
		}

		public static object ResolveObject(string resource)
		{
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
			Contract.Requires<ArgumentException>(TokenPattern.IsMatch(resource));

			try
			{
				Match match = TokenPattern.Match(resource);
				IResourceTokenResolver resolver;
				// An unknown token name skips to the throw below, which carries no inner
				// exception.
				if (Resolvers.TryGetValue(match.Groups[TokenPattern.GroupNumberFromName("token")].Value, out resolver))
				{
					return resolver.ResolveObject(match.Groups[TokenPattern.GroupNumberFromName("resource")].Value);
				}
			}
			catch (Exception exception)
			{
				// Continuation lines of the message are prefixed with ">>  " so a multi-line
				// message reads as one indented log entry.
				Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, exception.Message.Replace("\r\n", "\r\n>>  ")), exception);
				throw new ResourceException(Messages.ResourceResolver_FailedToResolve_Object, resource, exception);
			}

			throw new ResourceException(Messages.ResourceResolver_FailedToResolve_Object, resource);
		}

		public static object ResolveObject(string resource, string baseName, string assemblyName)
		{
			return ResourceTokenResolver.ResolveObject(resource, baseName, assemblyName);
		}

		public static Stream ResolveStream(string resource)
		{
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
			Contract.Requires<ArgumentException>(TokenPattern.IsMatch(resource));

			try
			{
				Match match = TokenPattern.Match(resource);
				IResourceTokenResolver resolver;
				if (Resolvers.TryGetValue(match.Groups[TokenPattern.GroupNumberFromName("token")].Value, out resolver))
				{
					return resolver.ResolveStream(match.Groups[TokenPattern.GroupNumberFromName("resource")].Value);
				}
			}
			catch (Exception exception)
			{
				Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, exception.Message.Replace("\r\n", "\r\n>>  ")), exception);
				throw new ResourceException(Messages.ResourceResolver_FailedToResolve_Stream, resource, exception);
			}

			throw new ResourceException(Messages.ResourceResolver_FailedToResolve_Stream, resource);
		}

		public static Stream ResolveStream(string resource, string baseName, string assemblyName)
		{
			return ResourceTokenResolver.ResolveStream(resource, baseName, assemblyName);
		}

		public static string ResolveString(string resource)
		{
			Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));

			try
			{
				string result = resource;
				// Repeating also resolves tokens that appear inside resolved values, and text
				// without tokens comes back unchanged.
				while (TokenMatch.IsMatch(result))
				{
					result = TokenMatch.Replace(result, ReplaceToken);
				}
				return result;
			}
			catch (Exception exception)
			{
				Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, exception.Message.Replace("\r\n", "\r\n>>  ")), exception);
				throw new ResourceException(Messages.ResourceResolver_FailedToResolve_String, resource, exception);
			}
		}

		public static string ResolveString(string resource, string baseName, string assemblyName)
		{
			return ResourceTokenResolver.ResolveString(resource, baseName, assemblyName);
		}

		/// <summary>
		/// An unknown token name is replaced by its resource text alone, so "{foo: bar}" becomes
		/// "bar", while a null resolver result keeps the whole token.
		/// </summary>
		private static string ReplaceToken(Match match)
		{
			IResourceTokenResolver resolver;
			string value = Resolvers.TryGetValue(match.Groups[TokenPattern.GroupNumberFromName("token")].Value, out resolver)
				? resolver.ResolveString(match.Groups[TokenPattern.GroupNumberFromName("resource")].Value)
				: match.Groups[TokenPattern.GroupNumberFromName("resource")].Value;
			return value ?? match.Groups[0].Value;
		}
	}
}
