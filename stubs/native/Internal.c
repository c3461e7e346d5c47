/* Stand-in for the iOS app binary's CheckURLScheme ("__Internal"), which asks whether an app
   handling the URL scheme (a UTF-8 C string) is installed. Asks this machine instead: 1 when a
   .desktop file in $XDG_DATA_HOME/applications (default ~/.local/share/applications) or in each
   $XDG_DATA_DIRS entry's applications (default /usr/local/share:/usr/share) lists
   x-scheme-handler/<scheme> in its MimeType line, else 0 (false; .NET reads bool as a 4-byte int).
   The scheme is the text before ':', or all of it. Built into lib__Internal.so by Stubs.csproj. */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Whether a .desktop file in dir lists the MIME type mime (schemes and MIME types ignore case). */
static int Handles(const char *dir, const char *mime)
{
    char path[4096], line[4096];
    struct dirent *e;
    DIR *d = opendir(dir);
    int found = 0;
    while (d && !found && (e = readdir(d)))
    {
        size_t n = strlen(e->d_name);
        FILE *f;
        if (n < 8 || strcmp(e->d_name + n - 8, ".desktop"))
            continue;
        snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
        if (!(f = fopen(path, "r")))
            continue;
        while (!found && fgets(line, sizeof line, f))
            if (!strncmp(line, "MimeType=", 9))
                for (char *t = strtok(line + 9, ";\r\n"); t && !found; t = strtok(NULL, ";\r\n"))
                    found = !strcasecmp(t, mime);
        fclose(f);
    }
    if (d)
        closedir(d);
    return found;
}

int CheckURLScheme(const char *url)
{
    char mime[512], dir[4096];
    const char *home = getenv("XDG_DATA_HOME"), *dirs = getenv("XDG_DATA_DIRS");
    size_t n;
    if (!url)
        return 0;
    snprintf(mime, sizeof mime, "x-scheme-handler/%.*s", (int)strcspn(url, ":"), url);
    if (home && *home)
        snprintf(dir, sizeof dir, "%s/applications", home);
    else
        snprintf(dir, sizeof dir, "%s/.local/share/applications", getenv("HOME") ? getenv("HOME") : "");
    if (Handles(dir, mime))
        return 1;
    if (!dirs || !*dirs)
        dirs = "/usr/local/share:/usr/share";
    for (; *dirs; dirs += n + (dirs[n] == ':'))
    {
        n = strcspn(dirs, ":");
        snprintf(dir, sizeof dir, "%.*s/applications", (int)n, dirs);
        if (n && Handles(dir, mime))
            return 1;
    }
    return 0;
}
