/* Replacement for the native FSBLF library (not the original): blf_file() rewrites a file
   in place with Blowfish in CBC mode, handing the cipher on to OpenSSL's libcrypto.
   smode "DI" decrypts, a mode starting with 'E' encrypts; the key is the first l bytes of
   key and the IV is iv1 then iv2 as big-endian bytes. */
#define OPENSSL_SUPPRESS_DEPRECATED
#include <stdio.h>
#include <stdlib.h>
#include <openssl/blowfish.h>

void blf_file(const char *fname, const char *smode, const char *key, int l, unsigned int iv1, unsigned int iv2)
{
	FILE *f = fopen(fname, "r+b");
	unsigned char iv[8], *buf;
	BF_KEY bk;
	long n;
	int i;

	if (f == NULL)
		return;
	fseek(f, 0, SEEK_END);
	n = ftell(f);
	rewind(f);
	buf = malloc(n + 1);
	if (buf != NULL && fread(buf, 1, n, f) == (size_t)n) {
		for (i = 0; i < 4; i++) {
			iv[i] = (unsigned char)(iv1 >> (24 - 8 * i));
			iv[4 + i] = (unsigned char)(iv2 >> (24 - 8 * i));
		}
		BF_set_key(&bk, l, (const unsigned char *)key);
		BF_cbc_encrypt(buf, buf, n - n % 8, &bk, iv, smode[0] == 'E' ? BF_ENCRYPT : BF_DECRYPT);
		rewind(f);
		fwrite(buf, 1, n, f);
	}
	free(buf);
	fclose(f);
}
