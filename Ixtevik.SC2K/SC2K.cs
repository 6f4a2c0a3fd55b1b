/*
 * Wraps a native library's ECB block-cipher and key-setting entry points for managed callers. The
 * padded encode helpers add a 0xEF marker byte, fill the rest with 0xFF up to a multiple of 16,
 * and run the block routine. The matching decode helpers run the block routine in reverse and cut
 * the plaintext at the last 0xEF. Each block routine copies managed arrays into unmanaged memory,
 * calls the native function while holding one shared mutex, copies the result back and frees the
 * buffers. A block routine returns null when the length is not a multiple of 16 or when the native
 * status is nonzero.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;

namespace Ixtevik.SC2K
{
	/// <summary>
	/// Chooses how strings are turned into bytes or made from them: Unicode uses the UTF-16
	/// little-endian encoding, and Base64 converts through Base64 text.
	/// </summary>
	public enum StringType
	{
		Unicode,
		Base64,
	};
	
	public class SC2000
	{		
		[DllImport("sc2kdll.dll")]
		private static extern int ECB_Command_Encryption_with_OuterKey(IntPtr pOutput,IntPtr pInput,int length,IntPtr pOuterKey,int keylen, bool isEncode);	
		[DllImport("sc2kdll.dll")]
		private static extern int ECB_Command_Encryption_with_PresetKey(IntPtr pOutput,IntPtr pInput,int length, bool isEncode);
		[DllImport("sc2kdll.dll")]
		private static extern int ECB_Command_Encryption_with_PresetKey2(IntPtr pOutput,IntPtr pInput,int length, bool isEncode);
		[DllImport("sc2kdll.dll")]
		private static extern int ECB_Command_Encryption_with_DualKey(IntPtr pOutput,IntPtr pInput,int length, bool isEncode);
		[DllImport("sc2kdll.dll")]
		private static extern int ECB_Command_Encryption(IntPtr pOutput,IntPtr pInput,int length, bool isEncode);
		[DllImport("sc2kdll.dll")]
		private static extern int SET_PRESET_KEY();
		[DllImport("sc2kdll.dll")]
		private static extern int SET_COMMAND_KEY(IntPtr key, uint keylen);
		[DllImport("sc2kdll.dll")]
		private static extern int SET_SERIAL_KEY(IntPtr key,uint keylen); 
		[DllImport("sc2kdll.dll")]
		private static extern int SET_HWBIND_KEY(IntPtr key,uint keylen);
		
		/// <summary>
		/// One process-local lock around every native call, so key changes and encryptions from
		/// different threads cannot interleave inside the library.
		/// </summary>
		private static Mutex mut = new Mutex();
		/// <summary>
		/// Runs before the first use of any member, so the preset key is loaded before any
		/// encryption; the native return code is discarded.
		/// </summary>
		static SC2000()
		{
			SET_PRESET_KEY();
		}
		public static string EncodeWithBiosKey(string inputString, StringType type)
		{
			byte[] inputData;
			if(type==StringType.Unicode)
				inputData = System.Text.Encoding.GetEncoding("unicode").GetBytes(inputString);
			else if(type==StringType.Base64)
				inputData = Convert.FromBase64String(inputString);
			else
				return null;
			// Always adds between 1 and 16 bytes so index inputData.Length exists for the marker:
			// a 20-byte input gives 20+16-4 = 32, a 16-byte input gives 16+16-0 = 32, and an empty
			// input gives 16.
			byte[] data = new byte[inputData.Length + 16 - inputData.Length%16];
			
			int i;
			for(i=0;i<inputData.Length;i++)
			{
				data[i] = inputData[i];
			}
			// The 0xEF marker ends the payload; the decoders find it by scanning back over the
			// 0xFF fill.
			data[inputData.Length]= 0xEF;
			for(i = inputData.Length+1;i<data.Length;i++)
			{
				data[i] = 0xFF;
			}
			// The same thread takes the mutex again inside the block routine; Mutex allows
			// recursive acquisition by its owner, so this does not block.
			mut.WaitOne();
			byte[] output = CommandEncryptionWithPresetKey(data,true);
			mut.ReleaseMutex();
			// The ciphertext is returned as Base64 whichever StringType was passed; type only
			// controls how the input string is read.
			return Convert.ToBase64String(output,0,output.Length);
		}
		public static string DecodeWithBiosKey(string inputString, StringType type)
		{
			// The input is always read as Base64 ciphertext; type only selects how the recovered
			// plaintext is returned.
			byte[] data = Convert.FromBase64String(inputString);
			mut.WaitOne();
			byte[] output = CommandEncryptionWithPresetKey(data,false);
			mut.ReleaseMutex();
			if(output == null)
				return null;
			int i;
			// Scans from the end, so 0xEF bytes inside the payload are kept: a 3-byte payload
			// padded to 16 has its marker at index 3, giving count 3.
			for(i = output.Length-1;i>=0;i--)
			{
				if(output[i]==0xEF)
					break;
			}
			// If no marker is found, the loop ends at -1 and the result is an empty string rather
			// than an error.
			int count = i < 0 ? 0 : i;
			if(type == StringType.Unicode)
				return System.Text.Encoding.GetEncoding("unicode").GetString(output,0,count);
			else if(type == StringType.Base64)
				return Convert.ToBase64String(output,0,count);
			else 
				return null;
		}
		/// <summary>
		/// Same unpadding as DecodeWithBiosKey, but it decrypts through the second preset-key
		/// native routine.
		/// </summary>
		public static string DecodeWithBiosKey2(string inputString, StringType type)
		{
			byte[] data = Convert.FromBase64String(inputString);
			mut.WaitOne();
			byte[] output = CommandEncryptionWithPresetKey2(data,false);
			mut.ReleaseMutex();
			if(output == null)
				return null;
			int i;
			for(i = output.Length-1;i>=0;i--)
			{
				if(output[i]==0xEF)
					break;
			}
			int count = i < 0 ? 0 : i;
			if(type == StringType.Unicode)
				return System.Text.Encoding.GetEncoding("unicode").GetString(output,0,count);
			else if(type == StringType.Base64)
				return Convert.ToBase64String(output,0,count);
			else 
				return null;
		}
		/// <summary>
		/// Byte-array form of the padded encoder: it returns raw ciphertext whose length is a
		/// multiple of 16 and always longer than the input, or null if the native call fails.
		/// </summary>
		public static byte[] EncodeWithBiosKey(byte[] inputData)
		{
			byte[] data = new byte[inputData.Length + 16 - inputData.Length%16];
			
			int i;
			for(i=0;i<inputData.Length;i++)
			{
				data[i] = inputData[i];
			}
			data[inputData.Length]= 0xEF;
			for(i = inputData.Length+1;i<data.Length;i++)
			{
				data[i] = 0xFF;
			}
			mut.WaitOne();
			byte[] output = CommandEncryptionWithPresetKey(data,true);
			mut.ReleaseMutex();
			return output;
		}
		public static byte[] DecodeWithBiosKey(byte[] inputData)
		{
			mut.WaitOne();
			byte[] output = CommandEncryptionWithPresetKey(inputData,false);
			mut.ReleaseMutex();
			if(output == null)
				return null;
			int i;
			for(i = output.Length-1;i>=0;i--)
			{
				if(output[i]==0xEF)
					break;
			}
			// Keeps only the bytes before the last 0xEF; a ciphertext that decrypts with no marker
			// yields an empty array.
			byte[] outputArr = new byte[i < 0 ? 0 : i];
			for(int j=0;j<outputArr.Length;j++)
			{
				outputArr[j] = output[j];
			}
			return outputArr;
		}
		public static byte[] DecodeWithBiosKey2(byte[] inputData)
		{
			mut.WaitOne();
			byte[] output = CommandEncryptionWithPresetKey2(inputData,false);
			mut.ReleaseMutex();
			if(output == null)
				return null;
			int i;
			for(i = output.Length-1;i>=0;i--)
			{
				if(output[i]==0xEF)
					break;
			}
			byte[] outputArr = new byte[i < 0 ? 0 : i];
			for(int j=0;j<outputArr.Length;j++)
			{
				outputArr[j] = output[j];
			}
			return outputArr;
		}
		/// <summary>
		/// Same padding scheme as EncodeWithBiosKey, but it encrypts through the dual-key native
		/// routine, so only DecodeWithDualKey reverses it.
		/// </summary>
		public static byte[] EncodeWithDualKey(byte[] inputData)
		{
			byte[] data = new byte[inputData.Length + 16 - inputData.Length%16];
			
			int i;
			for(i=0;i<inputData.Length;i++)
			{
				data[i] = inputData[i];
			}
			data[inputData.Length]= 0xEF;
			for(i = inputData.Length+1;i<data.Length;i++)
			{
				data[i] = 0xFF;
			}
			mut.WaitOne();
			byte[] output = CommandEncryptionWithDualKey(data,true);
			mut.ReleaseMutex();
			return output;
		}
		/// <summary>
		/// Reverses EncodeWithDualKey: it returns null on a bad length or a native failure, and
		/// otherwise returns the prefix before the last 0xEF.
		/// </summary>
		public static byte[] DecodeWithDualKey(byte[] inputData)
		{
			mut.WaitOne();
			byte[] output = CommandEncryptionWithDualKey(inputData,false);
			mut.ReleaseMutex();
			if(output == null)
				return null;
			int i;
			for(i = output.Length-1;i>=0;i--)
			{
				if(output[i]==0xEF)
					break;
			}
			byte[] outputArr = new byte[i < 0 ? 0 : i];
			for(int j=0;j<outputArr.Length;j++)
			{
				outputArr[j] = output[j];
			}
			return outputArr;
		}
		//encrypt/decrypt 16 bytes aligned data with preset key 
		public static byte[] CommandEncryptionWithPresetKey(byte[] inputData,bool isEncode)
		{
			// Checks block alignment before any unmanaged allocation, so a misaligned input costs
			// nothing and returns null.
			if(inputData.Length%16!=0)
				return null;
			// The native function takes raw pointers, so the input is copied into unmanaged
			// memory; the output buffer is the same size because ECB keeps the length.
			IntPtr input = Marshal.AllocHGlobal(inputData.Length);
			Marshal.Copy(inputData,0,input,inputData.Length);
			IntPtr output = Marshal.AllocHGlobal(inputData.Length);
			mut.WaitOne();
			int ret = ECB_Command_Encryption_with_PresetKey(output,input, inputData.Length,isEncode);
			mut.ReleaseMutex();
			// The input buffer is freed whatever the status; the output buffer is freed on both
			// the failure path and the success path below.
			Marshal.FreeHGlobal(input);
			if(ret!=0)
			{
				Marshal.FreeHGlobal(output);
				return null;
			}
			byte[] outputData = new byte[inputData.Length];
			Marshal.Copy(output,outputData,0,inputData.Length);
			Marshal.FreeHGlobal(output);
			return outputData;
		}
		public static byte[] CommandEncryptionWithPresetKey2(byte[] inputData,bool isEncode)
		{
			// Identical flow to CommandEncryptionWithPresetKey, differing only in the native
			// routine it calls.
			if(inputData.Length%16!=0)
				return null;
			IntPtr input = Marshal.AllocHGlobal(inputData.Length);
			Marshal.Copy(inputData,0,input,inputData.Length);
			IntPtr output = Marshal.AllocHGlobal(inputData.Length);
			mut.WaitOne();
			int ret = ECB_Command_Encryption_with_PresetKey2(output,input, inputData.Length,isEncode);
			mut.ReleaseMutex();
			Marshal.FreeHGlobal(input);
			if(ret!=0)
			{
				Marshal.FreeHGlobal(output);
				return null;
			}
			byte[] outputData = new byte[inputData.Length];
			Marshal.Copy(output,outputData,0,inputData.Length);
			Marshal.FreeHGlobal(output);
			return outputData;
		}
		//encrypt/decrypt 16 bytes aligned data with dual key 
		public static byte[] CommandEncryptionWithDualKey(byte[] inputData,bool isEncode)
		{
			// Identical flow to CommandEncryptionWithPresetKey, but through the dual-key native
			// routine.
			if(inputData.Length%16!=0)
				return null;
			IntPtr input = Marshal.AllocHGlobal(inputData.Length);
			Marshal.Copy(inputData,0,input,inputData.Length);
			IntPtr output = Marshal.AllocHGlobal(inputData.Length);
			mut.WaitOne();
			int ret = ECB_Command_Encryption_with_DualKey(output,input, inputData.Length,isEncode);
			mut.ReleaseMutex();
			Marshal.FreeHGlobal(input);
			if(ret!=0)
			{
				Marshal.FreeHGlobal(output);
				return null;
			}
			byte[] outputData = new byte[inputData.Length];
			Marshal.Copy(output,outputData,0,inputData.Length);
			Marshal.FreeHGlobal(output);
			return outputData;
		}
		//encrypt/decrypt 16 bytes aligned data with outer key  
		public static byte[] CommandEncryptionWithOuterKey(byte[] inputData,byte[] outerKey,bool isEncode)
		{			
			if(inputData.Length%16!=0)
				return null;
			IntPtr input = Marshal.AllocHGlobal(inputData.Length);
			Marshal.Copy(inputData,0,input,inputData.Length);
			// The caller's key is copied into its own unmanaged buffer, and its byte count is
			// passed as keylen; the buffer is freed right after the call.
			IntPtr pOuterKey = Marshal.AllocHGlobal(outerKey.Length);
			Marshal.Copy(outerKey,0,pOuterKey,outerKey.Length);
			IntPtr output = Marshal.AllocHGlobal(inputData.Length);
			mut.WaitOne();
			int ret = ECB_Command_Encryption_with_OuterKey(output,input,inputData.Length,pOuterKey,outerKey.Length,isEncode);
			mut.ReleaseMutex();
			Marshal.FreeHGlobal(input);
			Marshal.FreeHGlobal(pOuterKey);
			if(ret!=0)
			{
				Marshal.FreeHGlobal(output);
				return null;
			}
			byte[] outputData = new byte[inputData.Length];
			Marshal.Copy(output,outputData,0,inputData.Length);
			Marshal.FreeHGlobal(output);
			return outputData;
		}
		/// <summary>
		/// Pointer overload: the caller owns pInput and pOutput and must size both to length bytes.
		/// Here length is not checked against 16, and the native status code is returned unchanged.
		/// </summary>
		public static int CommandEncryptionWithOuterKey(IntPtr pOutput,IntPtr pInput,int length,byte[] outerKey, bool isEncode)
		{
			int ret;
			IntPtr pOuterKey = Marshal.AllocHGlobal(outerKey.Length);
			Marshal.Copy(outerKey,0,pOuterKey,outerKey.Length);
			mut.WaitOne();
			ret = ECB_Command_Encryption_with_OuterKey(pOutput,pInput,length,pOuterKey,outerKey.Length,isEncode);
			mut.ReleaseMutex();
			Marshal.FreeHGlobal(pOuterKey);	
			return ret;		
		}
		/// <summary>
		/// Direct pass-through with no managed copying. Buffer ownership and block alignment are
		/// left to the caller; only the mutex is added.
		/// </summary>
		public static int CommandEncryption(IntPtr pOutput,IntPtr pInput,int length, bool isEncode)
		{
			mut.WaitOne();
			int ret = ECB_Command_Encryption(pOutput,pInput,length, isEncode);
			mut.ReleaseMutex();
			return ret;
		}
		/// <summary>
		/// Copies the key into unmanaged memory and passes its length as uint. The mutex keeps a
		/// key change from running during an encryption call. The native status code is returned.
		/// </summary>
		public static int SetCommandKey(byte[] key)
		{
			int ret = 0;			
			IntPtr pkey = Marshal.AllocHGlobal(key.Length);
			Marshal.Copy(key,0,pkey,key.Length);
			mut.WaitOne();
			ret = SET_COMMAND_KEY(pkey, (uint)key.Length);
			mut.ReleaseMutex();
			Marshal.FreeHGlobal(pkey);
			return ret;
		}
		/// <summary>
		/// Same copy, lock and free sequence as SetCommandKey, applied to the serial key.
		/// </summary>
		public static int SetSerialKey(byte[] key)
		{
			int ret = 0;
			IntPtr pkey = Marshal.AllocHGlobal(key.Length);
			Marshal.Copy(key,0,pkey,key.Length);
			mut.WaitOne();
			ret = SET_SERIAL_KEY(pkey, (uint)key.Length);
			mut.ReleaseMutex();
			Marshal.FreeHGlobal(pkey);
			return ret;
		}
		/// <summary>
		/// Same copy, lock and free sequence as SetCommandKey, applied to the hardware-bind key.
		/// </summary>
		public static int SetHWBindKey(byte[] key)
		{
			int ret = 0;
			IntPtr pkey = Marshal.AllocHGlobal(key.Length);
			Marshal.Copy(key,0,pkey,key.Length);
			mut.WaitOne();
			ret = SET_HWBIND_KEY(pkey,(uint) key.Length);
			mut.ReleaseMutex();
			Marshal.FreeHGlobal(pkey);
			return ret;
		}
	}
}
