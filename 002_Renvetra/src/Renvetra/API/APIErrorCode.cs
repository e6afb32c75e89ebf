/*
 * Maps server error codes, written as a hash sign followed by four digits, to fixed message
 * strings, and gives a fallback message for any code it does not hold. ConnectionManager removes
 * the hash sign to get the numeric code it reports. It asks this table for the message text, which
 * a string Data field in the response can replace.
 */
using System.Collections.Generic;

namespace Renvetra.API
{
	public class APIErrorCode
	{
		/// <summary>
		/// Keys keep the leading hash sign and are compared case-sensitively, so looking up "9999"
		/// without the hash falls through to the fallback text.
		/// </summary>
		Dictionary<string,string> _dictError = new Dictionary<string, string>();
		
		/// <summary>
		/// Dictionary.Add throws on a repeated key, so registering the same code twice makes this
		/// constructor throw, and with it every ConnectionManager, which builds this table in a
		/// field initializer.
		/// </summary>
		public APIErrorCode() 
		{
			// Matches the numeric code 9999 that ConnectionManager passes to onError for transport
			// failures and HTTP statuses of 400 or more.
			_dictError.Add("#9999","ERROR :: NO_CONNECTION");

			_dictError.Add("#1001","ERROR :: INCOMPLETE DATA");
			_dictError.Add("#1002","ERROR :: INCORRECT_DATA");
			_dictError.Add("#1003","ERROR :: INCORRECT_RANDOM");
			_dictError.Add("#1004","ERROR :: INITIAL_DATA_UNKNOWN");
			_dictError.Add("#1005","ERROR :: UNKNOWN_MODULE");
			_dictError.Add("#1006","ERROR :: AUTHID_INVALID");
			_dictError.Add("#1007","ERROR :: GUEST_INVALID");
			_dictError.Add("#1008","ERROR :: INCORRECT_PLATFORM");
			_dictError.Add("#1009","ERROR :: INCORRECT_USERNAME");
			_dictError.Add("#1010","ERROR :: UNKNOWN_ACTION");
			_dictError.Add("#1011","ERROR :: INCORRECT_COUNTRY");

			_dictError.Add("#2001","ERROR :: MAINTENANCE_IN_PROGRESS");
			_dictError.Add("#2002","ERROR :: YOU_ARE_BANNED");
			_dictError.Add("#2003","ERROR :: SESSION_EXPIRE");
			_dictError.Add("#2004","ERROR :: MISSMATCH_ID_OR_TOKEN");

			_dictError.Add("#3001","ERROR :: MONGO_ERROR");
			_dictError.Add("#3002","ERROR :: DATA_NOT_FOUND");
			_dictError.Add("#3003","ERROR :: MONGO_INVALID_COLL");
			_dictError.Add("#3004","ERROR :: GEMS_ERROR");

			_dictError.Add("#5001","ERROR :: GATEWAY_INCORRECT_DATA");
			_dictError.Add("#5002","ERROR :: GATEWAY_INCOMPLETE_DATA");
			_dictError.Add("#5003","ERROR :: ACT_PAIR_FORMAT_WRONG");

			_dictError.Add("#6001","ERROR :: EXISTING_USERNAME");
			_dictError.Add("#6002","ERROR :: USER_HAS_BEEN_CREATED");
			_dictError.Add("#6003","ERROR :: EMAIL_HAD_REGISTERED");

			_dictError.Add("#7001","ERROR :: DUPLICATE_DATA");
			_dictError.Add("#7002","ERROR :: SEND_DATA_INVALID");
			_dictError.Add("#7003","ERROR :: NO_BOOK_DATA");
			_dictError.Add("#7004","ERROR :: NO_CHAPTER_DATA");
			_dictError.Add("#7005","ERROR :: NO_ENERGY");
			_dictError.Add("#7006","ERROR :: NO_GEM");
			_dictError.Add("#7007","ERROR :: NO_ENOUGH_GEM");
			_dictError.Add("#7008","ERROR :: CANNOT_CLAIM");

			_dictError.Add("#8001","ERROR :: TYPE_ASSET_NOT_VALID");
			_dictError.Add("#8002","ERROR :: ID_NOT_VALID");
			_dictError.Add("#8003","ERROR :: CANNOT_UPLOAD");

		}



		/// <summary>
		/// The ContainsKey check lets an unknown code such as "#4001" return "No message for
		/// ErrorCode #4001" instead of throwing. A null code makes ContainsKey itself throw.
		/// </summary>
		public string GetMessage(string codeError)
		{
			if( !_dictError.ContainsKey(codeError) )
			{
				return "No message for ErrorCode "+codeError;
			}

			return _dictError[codeError];
		}
		
	}	
}
