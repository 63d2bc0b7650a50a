/*
 * Static helpers that pass log text to Unity's Debug console and pretty-print JSON text for
 * logging. The two-argument Log runs its second string through ArrangeJSON and prints it on a new
 * line under the first.
 */
using System;
using UnityEngine;

namespace SelleDor.Unity
{
	/// <summary>
	/// 편의 유틸리티 함수가 있는 정적 클래스
	/// </summary>
    public static class PPUtils
	{
        public static void Assert(bool condition, string msg = "")
        {
		}

		public static void Assert<T>(T value) where T : class
		{
		}

		public static void Log(string msg)
		{
			Debug.Log(msg);
		}

		public static void Log(string msg1, string jsonString)
		{
			Debug.Log(msg1 + "\n" + ArrangeJSON(jsonString));
		}

		public static void LogWarning(string msg)
		{
			Debug.LogWarning(msg);
		}

		public static void LogError(string msg)
		{
			Debug.LogError(msg);
		}

		public static void LogError(Exception e)
		{
			Debug.LogError(e);
		}

		/// <summary>
		/// Reformats one character at a time without parsing. '{' or '[' ends the line and deepens
		/// the indent, ',' ends the line at the current depth, and '}' or ']' starts a new line one
		/// level shallower. For example {"a":1,"b":[2]} becomes the lines {, "a":1, "b":[, 2, ], }
		/// indented by 0, 1, 1, 2, 1 and 0 levels of three spaces.
		/// </summary>
		public static string ArrangeJSON(string jsonStr)
		{
			if (string.IsNullOrEmpty(jsonStr))
			{
				return String.Empty;
			}
			// Variable for making indent spaces
			string indent = "   ";

			// String type for result
			string resultJsonStr = String.Empty;

			// Index for adding indent
			long idx = 0;

			// Parsing string
			string curJSONStr = String.Empty;
			for (int i = 0; i < jsonStr.Length; i++)
			{
				curJSONStr = jsonStr.Substring(i, 1);

				if (curJSONStr.Equals("{") || curJSONStr.Equals("["))
				{
					resultJsonStr += curJSONStr + "\n";
					idx++;
					for (int j = 0; j < idx; j++)
					{
						resultJsonStr += indent;
					}
				}
				else if (curJSONStr.Equals("}") || curJSONStr.Equals("]"))
				{
					resultJsonStr += "\n";
					// When closers outnumber openers, idx drops below zero and these loops add no
					// indent.
					idx--;
					for (int j = 0; j < idx; j++)
					{
						resultJsonStr += indent;
					}
					resultJsonStr += curJSONStr;
				}
				else if (curJSONStr.Equals(","))
				{
					resultJsonStr += curJSONStr + "\n";
					for (int j = 0; j < idx; j++)
					{
						resultJsonStr += indent;
					}
				}
				else
				{
					resultJsonStr += curJSONStr;
				}
			}
			return resultJsonStr;
		}
    }
};
