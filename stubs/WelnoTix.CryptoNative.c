/*
 * Stand-in for the maker's native licence engine, which is not part of this repository.
 * It holds no key, secret or key algorithm and refuses every activation: no activation key is
 * valid, no second activation passes, no activation file is written and no AES key is handed
 * out. Only the software type is checked, so an unknown type still reads as -200.
 */
#include <string.h>

static const char *const software_type_names[] = {
    "Hydrolink", "Hydrocal", "Hydroclima", "HydroclimaBB", "Hydroclima2"
};

#define SOFTWARE_TYPE_COUNT 5

static int is_software_type(int software_type)
{
    return software_type >= 0 && software_type < SOFTWARE_TYPE_COUNT;
}

/* 0 (invalid) for every key; -200 when the type name is not a SoftwareType member. */
int ValidateActivationKeyNative(const char *activation_key, const char *number_id, const char *software_type)
{
    (void)activation_key;
    (void)number_id;
    for (int i = 0; i < SOFTWARE_TYPE_COUNT; i++)
        if (strcmp(software_type, software_type_names[i]) == 0)
            return 0;
    return -200;
}

/* -100: no validation has succeeded in this process, so nothing is written. */
int GetAesKeyNative(unsigned char *out_key, int out_key_len)
{
    (void)out_key;
    (void)out_key_len;
    return -100;
}

/* 0 (not activated) for every known type. */
int ValidateSecondActivationNative(int software_type)
{
    return is_software_type(software_type) ? 0 : -200;
}

/* -100: no activation has succeeded, so no file or registry value is written. */
int CreateActivationFileNative(int software_type)
{
    return is_software_type(software_type) ? -100 : -200;
}

/* 0: no plaintext, as the stand-in has no key; the output is left untouched. */
int DecryptSecondProtectionNative(const char *base64_input, char *output_buffer, int buffer_size)
{
    (void)base64_input;
    (void)output_buffer;
    (void)buffer_size;
    return 0;
}
