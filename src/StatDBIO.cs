/*
 * Serializes a stat dictionary as Base64 text made of fixed 6-byte records: a 2-byte big-endian
 * key followed by a 4-byte big-endian value. Decode reads as many whole records as fit and ignores
 * any trailing partial record. Entries come back in dictionary order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace Solitaire {
	public static class StatDBIO {
		static short ToShort(byte[] b, int o) {
			// The value is rebuilt from its high and low bytes and cast back to short, which
			// matches how SetShort splits it.
			short ret = (short)(
				(b[o] << 8) + 
				b[o+1]); 
			return ret; 
		}
		static int ToInt(byte[] b, int o) {
			return (b[o] << 24) + 
				(b[o+1] << 16) + 
				(b[o+2] << 8) + 
				b[o+3]; 
		}
		static void SetShort(byte[] b, int o, short v) { 
			b[o] = (byte)(v >> 8); 
			b[o+1] = (byte)(v); 
		}
		static void SetInt(byte[] b, int o, int v) {
			b[o] = (byte)(v >> 24);
			b[o+1] = (byte)(v >> 16);
			b[o+2] = (byte)(v >> 8);
			b[o+3] = (byte)(v);
		}
		public static Dictionary<StatId, int> Decode(string data) {
			if(string.IsNullOrEmpty(data)) {
				return new Dictionary<StatId, int>();
			}
			byte[] raw = Convert.FromBase64String(data);
			// Integer division drops any trailing bytes that do not form a full 6-byte record.
			int count = raw.Length / 6;
			Dictionary<StatId, int> ret = new Dictionary<StatId, int>(count);
			for(int i = 0 ; i != count ; i++) {
				int o = i*6;
				short key = ToShort(raw, o);
				int value = ToInt(raw, o+2);
				ret[(StatId)key] = value;
			}
			return ret;
		}
		public static string Encode(Dictionary<StatId, int> data) {
			int count = data.Count;
			// make temporary buffer to encode 
			byte[] raw = new byte[count*6];
			int w = 0;
			foreach(var kv in data) {
				int o = w++ * 6;
				// Keys are cast to short, so StatId values must fit in 16 bits to round-trip.
				short key = (short)kv.Key;
				int value = kv.Value;
				SetShort(raw, o, key);
				SetInt(raw, o+2, value);
			}
			return Convert.ToBase64String(raw);
		}
	}
}
