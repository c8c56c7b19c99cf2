/* Stand-in for Windows' user32.dll (FindWindow, SendMessageA, GetWindowText) and for the media
 * player behind the window of class "Winamp v1.x"; it plays no sound and the position does not
 * move by itself. The player runs while winamp.txt exists in the current folder. Its first line
 * is "state track volume position_ms" (state 0 stopped, 1 playing, 3 paused; track from 0),
 * then one line a track: "seconds title". Every message reads the file and writes it back.
 * Build: gcc -shared -fPIC -o stubs/libuser32.dll.so stubs/user32.c */
#include <stdio.h>
#include <uchar.h>
#include <unistd.h>

#define PLAYER_FILE "winamp.txt"
#define MAX_TRACKS 256

static int state, track, volume, pos, count, seconds[MAX_TRACKS];
static char titles[MAX_TRACKS][256];

static int load(void) {
	FILE *f = fopen(PLAYER_FILE, "r");
	if (!f) return 0;
	count = 0;
	if (fscanf(f, "%d %d %d %d\n", &state, &track, &volume, &pos) == 4)
		while (count < MAX_TRACKS && fscanf(f, "%d %255[^\n]\n", &seconds[count], titles[count]) == 2) count++;
	fclose(f);
	return 1;
}

static void save(void) {
	FILE *f = fopen(PLAYER_FILE, "w");
	fprintf(f, "%d %d %d %d\n", state, track, volume, pos);
	for (int i = 0; i < count; i++) fprintf(f, "%d %s\n", seconds[i], titles[i]);
	fclose(f);
}

void *FindWindow(const char16_t *cls, const char16_t *name) {
	const char *player = "Winamp v1.x";
	while (cls && *player && *cls == *player) cls++, player++;
	return cls && !*player && !*cls && access(PLAYER_FILE, F_OK) == 0 ? (void *) 1 : NULL;
}

int SendMessageA(void *win, int msg, int wParam, unsigned lParam) {
	int result = 0, was;
	if (!win || !load()) return 0;
	was = track;
	if (msg == 0x0111) {
		if (wParam == 40044 && track > 0) track--;
		else if (wParam == 40045) state = 1, pos = 0;
		else if (wParam == 40046 && state) state = 4 - state;
		else if (wParam == 40047) state = 0, pos = 0;
		else if (wParam == 40048 && track < count - 1) track++;
		if (track != was) pos = 0;
	} else if (msg == 0x0400) {
		if (lParam == 105) result = !state ? -1 : wParam == 0 ? pos : wParam == 1 ? seconds[track] : 0;
		else if (lParam == 106 && state) pos = wParam;
		else if (lParam == 122 && wParam == -666) result = volume;
		else if (lParam == 122) volume = wParam;
	}
	save();
	return result;
}

int GetWindowText(void *win, char16_t *text, int cch) {
	char line[300];
	int n = 0;
	if (!win || !load() || !count) return 0;
	snprintf(line, sizeof line, "%d. %s", track + 1, titles[track]);
	for (; line[n] && n < cch - 1; n++) text[n] = (unsigned char) line[n];
	text[n] = 0;
	return n;
}
