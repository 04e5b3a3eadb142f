/*
 * Holds the response code and message of one billing reply; a null dictionary gives code -1 and an
 * empty message, and callers treat 0 as success.
 */
using System;
using System.Collections;
using MiniJSON;

[Serializable]
public class Result{

	int mResponse;
	string mMessage;

	public Result (IDictionary mResult) {
		if (mResult == null) {
			mResponse = -1;
			mMessage = string.Empty;
		} else {
			mResponse = Convert.ToInt32 (mResult ["mResponse"]);
			mMessage = (string)(mResult ["mMessage"]);
		}
	}

	//getter
	public int getmResponse(){
		return mResponse;
	}


	public string getmMessage(){
		return mMessage;
	}
}
