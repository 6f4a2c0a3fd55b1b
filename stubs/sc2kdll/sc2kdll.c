/*
 * Stand-in for sc2kdll.dll, the maker's native cipher keyed from the PC's BIOS, which these
 * machines lack. It is a small keyed transform of its own over 16-byte blocks (ECB, each block
 * alone), not a published cipher; the two BIOS keys are fixed keys of this stand-in.
 * Built by the project's build into libsc2kdll.so, which Mono loads for "sc2kdll.dll".
 */
#include <stdint.h>
#include <string.h>

#define ROUNDS 8

struct skey
{
	int set;
	uint8_t k[16];
};

static struct skey preset, preset2, command, serial, hwbind;

static int set_key(struct skey *key, const uint8_t *bytes, unsigned int len)
{
	if (bytes == NULL || len == 0)
		return 1;
	memset(key->k, 0, sizeof key->k);
	for (unsigned int i = 0; i < len; i++)
		key->k[i % 16] = (uint8_t)(key->k[i % 16] * 31 + bytes[i] + i);
	key->set = 1;
	return 0;
}

static uint8_t rotate(uint8_t b, int n)
{
	return (uint8_t)(b << n | b >> (8 - n));
}

static void block(uint8_t *out, const uint8_t *in, const uint8_t *k, int encode)
{
	uint8_t b[16];
	memcpy(b, in, 16);
	if (encode) {
		for (int r = 0; r < ROUNDS; r++) {
			for (int i = 0; i < 16; i++)
				b[i] = rotate(b[i] ^ k[(i + r) & 15], r % 7 + 1);
			for (int i = 1; i < 16; i++)
				b[i] ^= b[i - 1];
			b[0] ^= b[15];
		}
	} else {
		for (int r = ROUNDS - 1; r >= 0; r--) {
			b[0] ^= b[15];
			for (int i = 15; i > 0; i--)
				b[i] ^= b[i - 1];
			for (int i = 0; i < 16; i++)
				b[i] = rotate(b[i], 8 - (r % 7 + 1)) ^ k[(i + r) & 15];
		}
	}
	memcpy(out, b, 16);
}

static int ecb(uint8_t *out, const uint8_t *in, int length, const struct skey *key, int encode)
{
	if (!key->set || length < 0 || length % 16 != 0)
		return 1;
	for (int i = 0; i < length; i += 16)
		block(out + i, in + i, key->k, encode);
	return 0;
}

int ECB_Command_Encryption_with_OuterKey(uint8_t *pOutput, const uint8_t *pInput, int length, const uint8_t *pOuterKey, int keylen, int isEncode)
{
	struct skey outer;
	if (keylen <= 0 || set_key(&outer, pOuterKey, (unsigned int)keylen))
		return 1;
	return ecb(pOutput, pInput, length, &outer, isEncode);
}

int ECB_Command_Encryption_with_PresetKey(uint8_t *pOutput, const uint8_t *pInput, int length, int isEncode)
{
	return ecb(pOutput, pInput, length, &preset, isEncode);
}

int ECB_Command_Encryption_with_PresetKey2(uint8_t *pOutput, const uint8_t *pInput, int length, int isEncode)
{
	return ecb(pOutput, pInput, length, &preset2, isEncode);
}

int ECB_Command_Encryption_with_DualKey(uint8_t *pOutput, const uint8_t *pInput, int length, int isEncode)
{
	struct skey dual = { serial.set && hwbind.set };
	for (int i = 0; i < 16; i++)
		dual.k[i] = serial.k[i] ^ rotate(hwbind.k[i], 3);
	return ecb(pOutput, pInput, length, &dual, isEncode);
}

int ECB_Command_Encryption(uint8_t *pOutput, const uint8_t *pInput, int length, int isEncode)
{
	return ecb(pOutput, pInput, length, &command, isEncode);
}

int SET_PRESET_KEY(void)
{
	set_key(&preset, (const uint8_t *)"stand-in BIOS key", 17);
	set_key(&preset2, (const uint8_t *)"stand-in BIOS key 2", 19);
	return 0;
}

int SET_COMMAND_KEY(const uint8_t *key, unsigned int keylen)
{
	return set_key(&command, key, keylen);
}

int SET_SERIAL_KEY(const uint8_t *key, unsigned int keylen)
{
	return set_key(&serial, key, keylen);
}

int SET_HWBIND_KEY(const uint8_t *key, unsigned int keylen)
{
	return set_key(&hwbind, key, keylen);
}
