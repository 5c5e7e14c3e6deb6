/*
 * Builds serializers for stored files. JSON serializers use DataContractJsonSerializer with one
 * fixed date format and a fixed list of known model types, and type hints are optional. Any other
 * strategy falls back to JSON without type hints, so the caller's includeTypeHints is ignored in
 * that case. The string serializer is plain text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using WelneVio.Models;

namespace WelneVio.Internals.Storage.Serialization
{
    internal static class FileSerializerFactory
    {

        public static ISerializer<T> GetJsonSerializer<T>(Boolean includeTypeHints = false)
        {
            var jsonSerializer = new DataContractJsonSerializer(typeof(T), GetJsonSerializerSettings(includeTypeHints));
            return new JsonSerializer<T>(jsonSerializer);
        }

        public static ISerializer<String> GetStringSerializer()
        {
            return new StringSerializer();
        }

        public static ISerializer<T> GetSerializer<T>(SerializationStrategy serializationStrategy = SerializationStrategy.Json, Boolean includeTypeHints = false)
        {
            switch (serializationStrategy)
            {
                case SerializationStrategy.Json:
                {
                    return GetJsonSerializer<T>(includeTypeHints);
                }
                default:
                {
                    // Type hints are dropped here regardless of the includeTypeHints argument.
                    return GetJsonSerializer<T>(false);
                }
            }
        }

		private static DataContractJsonSerializerSettings GetJsonSerializerSettings(Boolean includeTypeHints = false)
		{
			return new DataContractJsonSerializerSettings
			{
			    DateTimeFormat = new DateTimeFormat("yyyy'-'MM'-'dd'T'HH':'mm':'ss"),
			    KnownTypes = KnownTypes,
			    EmitTypeInformation = includeTypeHints ? EmitTypeInformation.AsNeeded : EmitTypeInformation.Never
			};
		}

	    private static IEnumerable<Type> KnownTypes
	    {
	        get
	        {
	            // A new array is built on each read.
	            return new[]
			    {
	                typeof(NewSession),
	                typeof(NewSessionEvent),
	                typeof(SessionEnd),
	                typeof(NewCommercialTransaction),
	                typeof(NewLogMessage),
                    typeof(NewOptOut)
	            };
	        }
	    }
    }
}
