/*
 * The annotations the framework puts on members and parameters to state what they accept and
 * return. They are declarations only: nothing in the framework evaluates them.
 */
namespace Solrolin.Framework.Validation
{
   using System;

   /// <summary> The value is never <see langword="null"/>. </summary>
   [AttributeUsage(AttributeTargets.All)]
   public sealed class NotNullAttribute : Attribute
   {
   }

   /// <summary> The value can be <see langword="null"/>. </summary>
   [AttributeUsage(AttributeTargets.All)]
   public sealed class CanBeNullAttribute : Attribute
   {
   }

   /// <summary> The string is neither <see langword="null"/> nor empty. </summary>
   [AttributeUsage(AttributeTargets.All)]
   public sealed class NotNullOrEmptyAttribute : Attribute
   {
   }

   /// <summary> The string is a friendly name. </summary>
   [AttributeUsage(AttributeTargets.All)]
   public sealed class FriendlyNameRegexAttribute : Attribute
   {
   }

   /// <summary> The value must be given. </summary>
   [AttributeUsage(AttributeTargets.All)]
   public sealed class RequiredAttribute : Attribute
   {
   }

   /// <summary> The member has no side effects. </summary>
   [AttributeUsage(AttributeTargets.All)]
   public sealed class PureAttribute : Attribute
   {
   }

   /// <summary> The string matches a regular expression. </summary>
   [AttributeUsage(AttributeTargets.All)]
   public sealed class RegexPatternAttribute : Attribute
   {
      public RegexPatternAttribute(string pattern)
      {
         Pattern = pattern;
      }

      public string Pattern { get; private set; }
   }

   /// <summary> The string is a resource token of the form {token: resource}. </summary>
   [AttributeUsage(AttributeTargets.All)]
   public sealed class ResourceTokenAttribute : Attribute
   {
      /// <summary> Gets or sets a value indicating whether the string is the resource part alone. </summary>
      public bool IgnoreResource { get; set; }
   }

   /// <summary> The string is the resource part of a resource token, optionally of the given token. </summary>
   [AttributeUsage(AttributeTargets.All)]
   public sealed class ResourceTokenWithResourceAttribute : Attribute
   {
      public ResourceTokenWithResourceAttribute(string token = null)
      {
         Token = token;
      }

      public string Token { get; private set; }
   }

   /// <summary> The tokens the framework's resource token resolvers answer to. </summary>
   public static class ResourceTokens
   {
      /// <summary> The token of <see cref="VersionTokenResolver"/>. </summary>
      public const string VersionToken = "ver";
   }
}
