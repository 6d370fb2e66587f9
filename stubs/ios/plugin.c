/* Stand-in for the game's iOS native plug-in (ads, Game Center, rating and sharing), with the
 * functions that the game reaches. Each prints one line with its arguments. A reward video is
 * loaded once LoadAdmobRewardAD_ came; ShowRewardAD_ plays it and then tells the engine through
 * UnitySendMessage, as the real plug-in does. PostScore_ keeps each board's best for the run. */
#include <stdarg.h>
#include <stdio.h>
#include <string.h>

typedef void (*UnitySendMessageFn)(const char *objectName, const char *methodName, const char *message);

static UnitySendMessageFn unity_send_message;
static int reward_loaded;
static char boards[16][128];
static int bests[16];
static int board_count;

static void say(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    printf("[ios] ");
    vprintf(format, args);
    printf("\n");
    fflush(stdout);
    va_end(args);
}

/* Handed over by the engine at start; the real engine exports UnitySendMessage instead. */
void SetUnitySendMessage_(UnitySendMessageFn callback) { unity_send_message = callback; }

void InitBannerAD_(const char *adid) { say("InitBannerAD %s", adid); }
void ShowBannerAD_(int isBottom) { say("ShowBannerAD %s", isBottom ? "bottom" : "top"); }
void HideBannerAD_(void) { say("HideBannerAD"); }
void LoadGoogleScreenAD_(const char *adid) { say("LoadGoogleScreenAD %s", adid); }
void ShowScreenAD_(void) { say("ShowScreenAD"); }
void LoginGameCenter_(void) { say("LoginGameCenter"); }
void RateGame_(const char *appid) { say("RateGame %s", appid); }

void ShareGame_(const char *msg, const char *url, const char *img)
{
    say("ShareGame \"%s\" %s %s", msg ? msg : "", url, img);
}

void LoadAdmobRewardAD_(const char *adid)
{
    reward_loaded = 1;
    say("LoadAdmobRewardAD %s", adid);
}

int HasRewardAD_(void) { return reward_loaded; }

void ShowRewardAD_(void)
{
    if (!reward_loaded) {
        say("ShowRewardAD: no video loaded");
        return;
    }
    say("ShowRewardAD: video played");
    if (unity_send_message) unity_send_message("CrossPlatform", "OnRewardVideoComplete", "");
}

static int board_index(const char *leaderboardId)
{
    for (int i = 0; i < board_count; i++)
        if (strcmp(boards[i], leaderboardId) == 0) return i;
    if (board_count == 16) return -1;
    snprintf(boards[board_count], sizeof boards[0], "%s", leaderboardId);
    bests[board_count] = 0;
    return board_count++;
}

void PostScore_(int score, const char *leaderboardId)
{
    int i = board_index(leaderboardId);
    if (i >= 0 && score > bests[i]) bests[i] = score;
    say("PostScore %d %s", score, leaderboardId);
}

void ShowLeaderboard_(const char *leaderboardId)
{
    int i = board_index(leaderboardId);
    say("ShowLeaderboard %s best %d", leaderboardId, i >= 0 ? bests[i] : 0);
}
