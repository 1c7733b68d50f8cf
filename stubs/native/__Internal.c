/* Stand-in for the native iOS side of the Facebook plugin: holds the address of the pending
   Graph request, which the game reads back with _GetRequestURL when the answer arrives. */
#include <stdlib.h>
#include <string.h>

static char *requestURL = NULL;

static char *copyString(const char *s)
{
	size_t len;
	char *copy;
	if (s == NULL)
		return NULL;
	len = strlen(s) + 1;
	copy = malloc(len);
	if (copy != NULL)
		memcpy(copy, s, len);
	return copy;
}

void _SetRequestURL(const char *url)
{
	free(requestURL);
	requestURL = copyString(url);
}

/* The caller owns the returned copy; .NET frees a returned string with free(). */
char *_GetRequestURL(void)
{
	return copyString(requestURL);
}
