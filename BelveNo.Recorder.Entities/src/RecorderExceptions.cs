/*
 * Base recorder exception and a subclass for unexpected errors, with matching constructors:
 * message, format string plus arguments formatted under the current culture, both again with the
 * inner exception first, and the serialization constructor used to rebuild an exception marked
 * with the Serializable attribute.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace BelveNo.Recorder.Entities
{
  [Serializable]
  public class ArgusRecorderException : Exception, ISerializable
  {
    public ArgusRecorderException()
      : base()
    {
    }

    public ArgusRecorderException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// A call with only a message binds to the string overload, not this one, so a lone message is
    /// never run through String.Format and braces in it stay literal.
    /// </summary>
    public ArgusRecorderException(string message, params object[] args)
      : base(String.Format(CultureInfo.CurrentCulture, message, args))
    {
    }

    public ArgusRecorderException(Exception innerException, string message)
      : base(message, innerException)
    {
    }

    public ArgusRecorderException(Exception innerException, string message, params object[] args)
      : base(String.Format(CultureInfo.CurrentCulture, message, args), innerException)
    {
    }

    public ArgusRecorderException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }

  [Serializable]
  public class ArgusRecorderUnexpectedErrorException : ArgusRecorderException, ISerializable
  {
    public ArgusRecorderUnexpectedErrorException()
      : base()
    {
    }

    public ArgusRecorderUnexpectedErrorException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// The text is formatted here and handed to the single-string base constructor, so it is
    /// formatted only once.
    /// </summary>
    public ArgusRecorderUnexpectedErrorException(string message, params object[] args)
      : base(String.Format(CultureInfo.CurrentCulture, message, args))
    {
    }

    public ArgusRecorderUnexpectedErrorException(Exception innerException, string message)
      : base(innerException, message)
    {
    }

    public ArgusRecorderUnexpectedErrorException(Exception innerException, string message, params object[] args)
      : base(innerException, String.Format(CultureInfo.CurrentCulture, message, args))
    {
    }

    public ArgusRecorderUnexpectedErrorException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
} 
