/*
 * Round-trips data through the SC2000 encoders: the BIOS key on Unicode text, Base64 text and
 * bytes, preset key 2 against BIOS key 2, the dual key after serial and hardware-bind keys are
 * set, an outer key passed by the caller, and the command key on unmanaged buffers. Encrypted
 * output is checked to differ from the input, and a wrong outer key to fail to restore it. Lengths
 * that are not a multiple of 16 are refused with null.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Ixtevik.SC2K;
using Xunit;

namespace Tests
{
	public class SC2000Tests
	{
		/// <summary>
		/// Sixteen ASCII bytes, exactly one 16-byte block for the block-aligned calls below.
		/// </summary>
		private static readonly byte[] Data = Encoding.ASCII.GetBytes("channel 101 key!");

		[Fact]
		public void BiosKeyRoundTrips()
		{
			string encoded = SC2000.EncodeWithBiosKey("録画リスト", StringType.Unicode);
			// The result must not be just the Base64 of the UTF-16 bytes, so an encoding that
			// skipped the key fails here.
			Assert.NotEqual(Convert.ToBase64String(Encoding.Unicode.GetBytes("録画リスト")), encoded);
			Assert.Equal("録画リスト", SC2000.DecodeWithBiosKey(encoded, StringType.Unicode));

			string base64 = Convert.ToBase64String(Data);
			// With StringType.Base64 the input is Base64 text and decoding gives Base64 text back.
			Assert.Equal(base64, SC2000.DecodeWithBiosKey(SC2000.EncodeWithBiosKey(base64, StringType.Base64), StringType.Base64));

			Assert.Equal(Data, SC2000.DecodeWithBiosKey(SC2000.EncodeWithBiosKey(Data)));
		}

		[Fact]
		public void BiosKey2DecodesWhatPresetKey2Encrypted()
		{
			// A 32-byte buffer: the 16 data bytes, 0xEF at offset 16, zeros after; the decoder
			// must give back only the 16 data bytes.
			byte[] padded = new byte[32];
			Data.CopyTo(padded, 0);
			padded[16] = 0xEF;
			byte[] encrypted = SC2000.CommandEncryptionWithPresetKey2(padded, true);
			Assert.Equal(Data, SC2000.DecodeWithBiosKey2(encrypted));
			// Preset keys 1 and 2 must give different ciphertext for the same buffer.
			Assert.NotEqual(encrypted, SC2000.CommandEncryptionWithPresetKey(padded, true));
		}

		[Fact]
		public void DualAndOuterKeyRoundTrips()
		{
			// Both keys are set, each returning 0, before the dual-key calls that use them.
			Assert.Equal(0, SC2000.SetSerialKey(Encoding.ASCII.GetBytes("SERIAL-0001")));
			Assert.Equal(0, SC2000.SetHWBindKey(Encoding.ASCII.GetBytes("HW-BIND")));
			Assert.Equal(Data, SC2000.DecodeWithDualKey(SC2000.EncodeWithDualKey(Data)));

			byte[] encrypted = SC2000.CommandEncryptionWithOuterKey(Data, new byte[] { 1, 2, 3 }, true);
			Assert.NotEqual(Data, encrypted);
			Assert.Equal(Data, SC2000.CommandEncryptionWithOuterKey(encrypted, new byte[] { 1, 2, 3 }, false));
			// An outer key differing in one byte must not restore the data.
			Assert.NotEqual(Data, SC2000.CommandEncryptionWithOuterKey(encrypted, new byte[] { 1, 2, 4 }, false));
		}

		[Fact]
		public void CommandEncryptionRoundTripsOnTheCallersBuffers()
		{
			// CommandEncryption uses the key set here and writes into caller-owned unmanaged
			// buffers, which finally frees whatever the asserts do.
			Assert.Equal(0, SC2000.SetCommandKey(Encoding.ASCII.GetBytes("command")));
			IntPtr input = Marshal.AllocHGlobal(256), output = Marshal.AllocHGlobal(256), back = Marshal.AllocHGlobal(256);
			try
			{
				Marshal.Copy(Data, 0, input, 16);
				// Arguments go output, input, length; true encrypts and false decrypts.
				Assert.Equal(0, SC2000.CommandEncryption(output, input, 16, true));
				Assert.Equal(0, SC2000.CommandEncryption(back, output, 16, false));
				byte[] encrypted = new byte[16], decrypted = new byte[16];
				Marshal.Copy(output, encrypted, 0, 16);
				Marshal.Copy(back, decrypted, 0, 16);
				Assert.NotEqual(Data, encrypted);
				Assert.Equal(Data, decrypted);
			}
			finally
			{
				Marshal.FreeHGlobal(input);
				Marshal.FreeHGlobal(output);
				Marshal.FreeHGlobal(back);
			}
		}

		[Fact]
		public void UnalignedLengthIsRefused()
		{
			// 20 is not a multiple of 16, so both calls return null rather than a padded result.
			Assert.Null(SC2000.CommandEncryptionWithPresetKey(new byte[20], true));
			Assert.Null(SC2000.CommandEncryptionWithOuterKey(new byte[20], new byte[] { 1 }, true));
		}
	}
}
