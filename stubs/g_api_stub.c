/*
 * Native stand-in for the four libraries of the hardware test API (g_api.dll, g_api_common.dll,
 * g_api_can.dll, g_api_lvds.dll), whose hardware and driver can't be had here. It is one library,
 * libg_api.so, reached under the other three names through links, so that all four share one
 * state: a bench of one controller with the interfaces CAN1 to CAN4 and LVDS1 to LVDS9, the open
 * ports, the last error text, the CAN cyclic messages and buffer-mode monitor, and each LVDS
 * interface's register map, frame, display properties and file store.
 * The signatures follow the DllImports of G_Api_Wrapper/src/G_Api_Wrapper.cs (cdecl).
 * The build (Directory.Build.targets) compiles it beside each project's output.
 */
#include <dirent.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define G_NO_ERROR 0
#define G_ERROR_NOT_FOUND 1
#define G_ERROR_INVALID_HANDLE 2
#define G_ERROR_INVALID_PARAMETER 3
#define G_ERROR_BUFFER_TOO_SMALL 4
#define G_ERROR_FILE 5
#define G_ERROR_NOT_RUNNING 6
#define G_ERROR_NOT_SUPPORTED 7

#define TYPE_CAN 4
#define TYPE_LVDS 8
#define MAX_PORTS 64
#define MAX_MSGS 64
#define MAX_FILES 256
#define MEMORY_SIZE (64u * 1024 * 1024)
#define FILE_STORE_SETTING "G_API_STUB_FILE_STORE"

/* ---- layouts of the wrapper's structs ---- */
typedef struct {
    uint8_t InterfaceType, ControllerNumber, InterfaceNumber, HostCommunicationType;
    uint32_t HostInterfaceType, Serial, DeviceIndex, IpAddress;
    uint16_t TcpPort;
    uint8_t PortNumber, GeographicAddress;
    uint32_t SubNetMask, HostSerial, DefaultGateway, reserved2;
} G_InterfaceData_t;

typedef struct {
    uint8_t ControllerFamily, ControllerType, reserved1, reserved2;
    uint32_t Flags, ResetStatusRegister, Hardwareversion, SoftwareVersion, NumberOfInterfaces;
    struct { uint8_t InterfaceType, InterfaceNumber; } Interfaces[512];
} G_Common_GetControllerInfo_Rsp_t;

typedef struct {
    uint32_t Id;
    uint8_t Size, ByteOrder;
    uint16_t Offset;
    uint8_t Mode, Direction;
    uint16_t MinValue, MaxValue, UpdateRate;
    double Increment;
    uint32_t RampSum;
    uint16_t NumberOfFlanks;
    uint8_t reserved1, reserved2;
} G_Can_CyclicMsgs_Ramp_Define_Parameters_t;

typedef struct {
    uint64_t Timestamp;
    uint32_t Id;
    uint16_t Flags;
    uint8_t Dlc, DataLength, Data[8];
} G_Can_Monitor_BufferItem_t;

typedef struct {
    uint32_t CmdFlags;
    uint8_t NumberOfTxBytes, NumberOfRxBytes, SendStartMask, reserved, TxData[256];
} G_Lvds_Common_Data_I2cTransferEx_Cmd_t;

typedef struct {
    uint32_t RspFlags;
    uint8_t NumberOfAckBytes, NumberOfRxBytes, reserved1, reserved2, RxData[256];
} G_Lvds_Common_Data_I2cTransferEx_Rsp_t;

typedef struct {
    uint32_t CmdFlags;
    uint16_t RegisterAddress;
    uint8_t DeviceAddress, RegisterValue, NumberOfRegisters, reserved1, reserved2, reserved3, Data[256];
} G_Lvds_Common_Data_Register_Write_Cmd_t;

typedef struct {
    uint32_t CmdFlags, Length;
    uint16_t HorizontalOffset, VerticalOffset, HorizontalSize, VerticalSize;
} G_Lvds_FrameGenerator_DisplayBuffer_Cmd_t;

typedef struct {
    uint8_t FileType, reserved;
    uint16_t BitDepth;
    uint32_t FileSize, Width, Height;
} G_Lvds_FrameGenerator_GetFileInfo_Rsp_t;

typedef struct {
    uint32_t HWInfoFlags, Timing[9]; /* PixelClockFrequency, H_BlankWidth ... V_FrontPorch */
    uint16_t FpgaVersion;
    uint8_t Serializer, reserved;
} G_Lvds_FrameGenerator_GetHardwareInfo2_Rsp_t;

typedef struct {
    uint32_t Flags, MemorySize, FreeMemory, NumberOfFiles;
    uint8_t FileNumbers[256];
} G_Lvds_FrameGenerator_GetMemoryInfo_Rsp_t;

typedef struct {
    uint32_t CmdFlags, Timing[9]; /* PixelClock, H_BlankWidth ... V_FrontPorch */
} G_Lvds_FrameGenerator_SetDisplayProperties2_Cmd_t;

_Static_assert(sizeof(G_InterfaceData_t) == 40, "G_InterfaceData_t");
_Static_assert(sizeof(G_Common_GetControllerInfo_Rsp_t) == 1048, "G_Common_GetControllerInfo_Rsp_t");
_Static_assert(sizeof(G_Can_CyclicMsgs_Ramp_Define_Parameters_t) == 32, "ramp parameters");
_Static_assert(sizeof(G_Can_Monitor_BufferItem_t) == 24, "G_Can_Monitor_BufferItem_t");
_Static_assert(sizeof(G_Lvds_Common_Data_Register_Write_Cmd_t) == 268, "register write");
_Static_assert(sizeof(G_Lvds_FrameGenerator_GetHardwareInfo2_Rsp_t) == 44, "hardware info");

/* ---- state ---- */
typedef struct {
    uint32_t id;
    uint16_t cycle_ms;
    uint8_t send_state, dlc, data[8];
    uint64_t t0_us, next_frame; /* frame n is sent at t0_us + n * cycle */
    int has_ramp;
    uint64_t ramp_first_frame;
    G_Can_CyclicMsgs_Ramp_Define_Parameters_t ramp;
} cyclic_msg_t;

typedef struct {
    int open, bench;
    int nmsgs, monitor_running;
    uint64_t monitor_start_us;
    cyclic_msg_t msgs[MAX_MSGS];
} port_t;

typedef struct {
    uint8_t *regs;          /* 128 devices x 65536 registers, made on first use */
    uint16_t pointer[128];  /* each device's register pointer for I2C transfers */
    uint8_t *frame;
    uint32_t timing[9];
    int timing_set;
} lvds_t;

static const struct { uint8_t type, number; } bench[] = {
    {TYPE_CAN, 0}, {TYPE_CAN, 1}, {TYPE_CAN, 2}, {TYPE_CAN, 3},
    {TYPE_LVDS, 0}, {TYPE_LVDS, 1}, {TYPE_LVDS, 2}, {TYPE_LVDS, 3}, {TYPE_LVDS, 4},
    {TYPE_LVDS, 5}, {TYPE_LVDS, 6}, {TYPE_LVDS, 7}, {TYPE_LVDS, 8},
};
#define BENCH_SIZE (sizeof bench / sizeof bench[0])

static const char *type_names[] = {"UNKNOWN", "BOOT_LOADER", "SEQUENCE", "IO", "CAN", "LIN", "KLINE", "MOST",
    "LVDS", "FLEXRAY", "NET2RUN", "USER_CODE", "FS", "RESISTORS", "ETHERNET", "COMMON", "CAN_STM"};

static port_t ports[MAX_PORTS];
static lvds_t lvds[BENCH_SIZE];
static char last_error[512];

static uint32_t fail(uint32_t code, const char *format, ...)
{
    va_list args;
    va_start(args, format);
    vsnprintf(last_error, sizeof last_error, format, args);
    va_end(args);
    return code;
}

/* An interface's name: its type's name followed by InterfaceNumber + 1, as "CAN2"; returns its length. */
static uint32_t interface_name(char text[32], uint8_t type, uint8_t number)
{
    return (uint32_t)snprintf(text, 32, "%s%u", type_names[type], number + 1u);
}

static uint64_t now_us(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint64_t)ts.tv_sec * 1000000u + (uint64_t)ts.tv_nsec / 1000u;
}

/* The open port behind a handle, or NULL with the error set; type 0 takes any type. */
static port_t *open_port(uint32_t handle, uint8_t type, uint32_t *rslt)
{
    if (handle == 0 || handle > MAX_PORTS || !ports[handle - 1].open) {
        *rslt = fail(G_ERROR_INVALID_HANDLE, "port handle %u is not open", handle);
        return NULL;
    }
    port_t *port = &ports[handle - 1];
    if (type != 0 && bench[port->bench].type != type) {
        *rslt = fail(G_ERROR_INVALID_HANDLE, "port handle %u is not a %s interface", handle, type_names[type]);
        return NULL;
    }
    return port;
}

static lvds_t *open_lvds(uint32_t handle, uint32_t *rslt)
{
    port_t *port = open_port(handle, TYPE_LVDS, rslt);
    return port ? &lvds[port->bench] : NULL;
}

static uint8_t *device_registers(lvds_t *device, uint8_t address)
{
    if (!device->regs)
        device->regs = calloc(128, 65536);
    return device->regs + (size_t)(address >> 1) * 65536;
}

/* ---- g_api ---- */
const char *G_GetLastErrorDescription(void) { return last_error; }

uint32_t G_GetApiVersion(uint32_t *major, uint32_t *minor, uint32_t *revision)
{
    *major = 1;
    *minor = 0;
    *revision = 0;
    return G_NO_ERROR;
}

uint32_t G_Interface_GetInterfaceList(uint32_t cmdFlags, uint32_t *numberOfInterfaces, uint8_t *interfaceData, uint32_t sizeOfInterfaceData)
{
    uint32_t count = 0;
    for (; count < BENCH_SIZE && (count + 1) * sizeof(G_InterfaceData_t) <= sizeOfInterfaceData; count++) {
        G_InterfaceData_t record = {0};
        record.InterfaceType = bench[count].type;
        record.InterfaceNumber = bench[count].number;
        record.HostCommunicationType = 3; /* USB */
        record.HostInterfaceType = 80;    /* UNKNOWN */
        record.Serial = 1000 + count;
        memcpy(interfaceData + count * sizeof record, &record, sizeof record);
    }
    *numberOfInterfaces = count;
    return G_NO_ERROR;
}

uint32_t G_Interface_Name_Get(G_InterfaceData_t *interfaceData, uint32_t *length, char *name)
{
    char text[32];
    if (interfaceData->InterfaceType >= sizeof type_names / sizeof type_names[0])
        return fail(G_ERROR_INVALID_PARAMETER, "interface type %u unknown", interfaceData->InterfaceType);
    uint32_t needed = interface_name(text, interfaceData->InterfaceType, interfaceData->InterfaceNumber) + 1;
    if (*length < needed || !name) {
        uint32_t given = *length;
        *length = needed;
        return fail(G_ERROR_BUFFER_TOO_SMALL, "name buffer of length %u too small, %u needed", given, needed);
    }
    memcpy(name, text, needed);
    return G_NO_ERROR;
}

/* ---- g_api_common ---- */
uint32_t G_Common_OpenInterface(const char *interfaceName, uint32_t *portHandle)
{
    for (size_t i = 0; i < BENCH_SIZE; i++) {
        char text[32];
        interface_name(text, bench[i].type, bench[i].number);
        if (strcmp(text, interfaceName) != 0)
            continue;
        for (uint32_t slot = 0; slot < MAX_PORTS; slot++) {
            if (!ports[slot].open) {
                memset(&ports[slot], 0, sizeof ports[slot]);
                ports[slot].open = 1;
                ports[slot].bench = (int)i;
                *portHandle = slot + 1;
                return G_NO_ERROR;
            }
        }
        return fail(G_ERROR_NOT_SUPPORTED, "no free port handle for interface %s", interfaceName);
    }
    return fail(G_ERROR_NOT_FOUND, "interface %s not found", interfaceName);
}

uint32_t G_Common_InitInterface(uint32_t portHandle)
{
    uint32_t rslt = G_NO_ERROR;
    open_port(portHandle, 0, &rslt);
    return rslt;
}

uint32_t G_Common_CloseInterface(uint32_t portHandle)
{
    uint32_t rslt = G_NO_ERROR;
    port_t *port = open_port(portHandle, 0, &rslt);
    if (port)
        port->open = 0;
    return rslt;
}

uint32_t G_Common_GetControllerInfo(uint32_t portHandle, G_Common_GetControllerInfo_Rsp_t *rsp)
{
    uint32_t rslt = G_NO_ERROR;
    if (!open_port(portHandle, 0, &rslt))
        return rslt;
    memset(rsp, 0, sizeof *rsp);
    rsp->ControllerFamily = 1;
    rsp->ControllerType = 1;
    rsp->Hardwareversion = 1;
    rsp->SoftwareVersion = 1;
    rsp->NumberOfInterfaces = BENCH_SIZE;
    for (size_t i = 0; i < BENCH_SIZE; i++) {
        rsp->Interfaces[i].InterfaceType = bench[i].type;
        rsp->Interfaces[i].InterfaceNumber = bench[i].number;
    }
    return G_NO_ERROR;
}

/* ---- g_api_can ---- */
static cyclic_msg_t *find_msg(port_t *port, uint32_t id)
{
    for (int i = 0; i < port->nmsgs; i++)
        if (port->msgs[i].id == id)
            return &port->msgs[i];
    return NULL;
}

/* The number of the first frame of a message that is sent at or after the time given. */
static uint64_t first_frame_from(const cyclic_msg_t *msg, uint64_t time_us)
{
    uint64_t cycle_us = msg->cycle_ms * 1000u;
    return time_us <= msg->t0_us ? 0 : (time_us - msg->t0_us + cycle_us - 1) / cycle_us;
}

/* The ramp's value at a step: linear from one end to the other, then again from the first end. */
static uint32_t ramp_value(const G_Can_CyclicMsgs_Ramp_Define_Parameters_t *ramp, uint64_t step)
{
    uint64_t values = (uint64_t)((ramp->MaxValue - ramp->MinValue) / ramp->Increment) + 1;
    double offset = (double)(step % values) * ramp->Increment;
    return (uint32_t)((ramp->Direction ? ramp->MinValue + offset : ramp->MaxValue - offset) + 0.5);
}

static void frame_data(const cyclic_msg_t *msg, uint64_t frame, uint8_t data[8])
{
    memcpy(data, msg->data, 8);
    if (!msg->has_ramp || frame < msg->ramp_first_frame)
        return;
    const G_Can_CyclicMsgs_Ramp_Define_Parameters_t *ramp = &msg->ramp;
    uint32_t value = ramp_value(ramp, (frame - msg->ramp_first_frame) / (ramp->UpdateRate ? ramp->UpdateRate : 1));
    for (unsigned bit = 0; bit < ramp->Size; bit++) {
        unsigned at = ramp->Offset + bit; /* Intel order: bit 0 of the signal at bit Offset */
        if (value >> bit & 1)
            data[at / 8] |= (uint8_t)(1u << at % 8);
        else
            data[at / 8] &= (uint8_t)~(1u << at % 8);
    }
}

uint32_t G_Can_CyclicMsgs_DefineMsg(uint32_t portHandle, uint32_t id, uint16_t cycleTime, uint8_t sendState, uint8_t group, uint8_t msgCount, const uint8_t *data, uint8_t dlc)
{
    uint32_t rslt = G_NO_ERROR;
    port_t *port = open_port(portHandle, TYPE_CAN, &rslt);
    if (!port)
        return rslt;
    if (dlc > 8)
        return fail(G_ERROR_INVALID_PARAMETER, "dlc %u of message 0x%X is above 8", dlc, id);
    cyclic_msg_t *msg = find_msg(port, id);
    if (!msg) {
        if (port->nmsgs == MAX_MSGS)
            return fail(G_ERROR_NOT_SUPPORTED, "no room for cyclic message 0x%X", id);
        msg = &port->msgs[port->nmsgs++];
    }
    memset(msg, 0, sizeof *msg);
    msg->id = id;
    msg->cycle_ms = cycleTime;
    msg->send_state = sendState;
    msg->dlc = dlc;
    memcpy(msg->data, data, dlc);
    msg->t0_us = now_us();
    return G_NO_ERROR;
}

uint32_t G_Can_CyclicMsgs_Ramp_Define(uint32_t portHandle, const G_Can_CyclicMsgs_Ramp_Define_Parameters_t *parameters)
{
    uint32_t rslt = G_NO_ERROR;
    port_t *port = open_port(portHandle, TYPE_CAN, &rslt);
    if (!port)
        return rslt;
    cyclic_msg_t *msg = find_msg(port, parameters->Id);
    if (!msg)
        return fail(G_ERROR_NOT_FOUND, "no cyclic message 0x%X defined for the ramp", parameters->Id);
    if (parameters->Mode != 1)
        return fail(G_ERROR_NOT_SUPPORTED, "ramp mode %u not supported, only linear (1)", parameters->Mode);
    if (parameters->ByteOrder != 0)
        return fail(G_ERROR_NOT_SUPPORTED, "ramp byte order %u not supported, only Intel (0)", parameters->ByteOrder);
    if (parameters->Size == 0 || parameters->Size > 32 || parameters->Offset + parameters->Size > msg->dlc * 8u)
        return fail(G_ERROR_INVALID_PARAMETER, "ramp signal of %u bits at bit %u is outside the %u data bytes", parameters->Size, parameters->Offset, msg->dlc);
    if (parameters->MaxValue < parameters->MinValue || !(parameters->Increment > 0))
        return fail(G_ERROR_INVALID_PARAMETER, "ramp from %u to %u by %g is not linear", parameters->MinValue, parameters->MaxValue, parameters->Increment);
    msg->ramp = *parameters;
    msg->has_ramp = 1;
    msg->ramp_first_frame = msg->cycle_ms ? first_frame_from(msg, now_us()) : 0;
    return G_NO_ERROR;
}

uint32_t G_Can_Monitor_BufferMode_Start(uint32_t portHandle, uint8_t mode, uint32_t bufferSize)
{
    uint32_t rslt = G_NO_ERROR;
    port_t *port = open_port(portHandle, TYPE_CAN, &rslt);
    if (!port)
        return rslt;
    port->monitor_running = 1;
    port->monitor_start_us = now_us();
    for (int i = 0; i < port->nmsgs; i++)
        port->msgs[i].next_frame = 0;
    return G_NO_ERROR;
}

uint32_t G_Can_Monitor_BufferMode_Stop(uint32_t portHandle)
{
    uint32_t rslt = G_NO_ERROR;
    port_t *port = open_port(portHandle, TYPE_CAN, &rslt);
    if (!port)
        return rslt;
    if (!port->monitor_running)
        return fail(G_ERROR_NOT_RUNNING, "monitor of port handle %u is not running", portHandle);
    port->monitor_running = 0;
    return G_NO_ERROR;
}

uint32_t G_Can_Monitor_BufferMode_GetItems(uint32_t portHandle, uint32_t bufferSize, uint32_t *numberOfItems, uint8_t *bufferItems)
{
    uint32_t rslt = G_NO_ERROR, count = 0;
    port_t *port = open_port(portHandle, TYPE_CAN, &rslt);
    if (!port)
        return rslt;
    if (!port->monitor_running)
        return fail(G_ERROR_NOT_RUNNING, "monitor of port handle %u is not running", portHandle);
    uint64_t now = now_us();
    for (int i = 0; i < port->nmsgs; i++) {
        cyclic_msg_t *msg = &port->msgs[i];
        if (msg->cycle_ms && msg->next_frame < first_frame_from(msg, port->monitor_start_us))
            msg->next_frame = first_frame_from(msg, port->monitor_start_us);
    }
    /* The frames sent and not yet returned, in the order they were sent. */
    while (count < bufferSize / sizeof(G_Can_Monitor_BufferItem_t)) {
        cyclic_msg_t *due = NULL;
        uint64_t due_at = 0;
        for (int i = 0; i < port->nmsgs; i++) {
            cyclic_msg_t *msg = &port->msgs[i];
            uint64_t at = msg->t0_us + msg->next_frame * msg->cycle_ms * 1000u;
            if (msg->send_state && msg->cycle_ms && at <= now && (!due || at < due_at)) {
                due = msg;
                due_at = at;
            }
        }
        if (!due)
            break;
        G_Can_Monitor_BufferItem_t item = {0};
        item.Timestamp = (due_at - port->monitor_start_us) / 10;
        item.Id = due->id;
        item.Dlc = item.DataLength = due->dlc;
        frame_data(due, due->next_frame++, item.Data);
        memcpy(bufferItems + count++ * sizeof item, &item, sizeof item);
    }
    *numberOfItems = count;
    return G_NO_ERROR;
}

/* ---- g_api_lvds ---- */
uint32_t G_Lvds_Common_Config_Set(uint32_t portHandle, uint32_t cmdFlags, const char *filename)
{
    uint32_t rslt = G_NO_ERROR;
    if (!open_lvds(portHandle, &rslt))
        return rslt;
    FILE *file = fopen(filename, "rb");
    char buffer[4096];
    while (file && fread(buffer, 1, sizeof buffer, file) == sizeof buffer)
        ;
    if (!file || ferror(file)) {
        if (file)
            fclose(file);
        return fail(G_ERROR_FILE, "configuration file %s can't be read", filename);
    }
    fclose(file);
    return G_NO_ERROR;
}

uint32_t G_Lvds_I2C_Write_Register_From_File(uint32_t portHandle, uint8_t dataMode, const char *path, uint32_t *register_written)
{
    uint32_t rslt = G_NO_ERROR;
    lvds_t *device = open_lvds(portHandle, &rslt);
    if (!device)
        return rslt;
    FILE *file = fopen(path, "r");
    if (!file)
        return fail(G_ERROR_FILE, "register file %s can't be read", path);
    char line[256], rest;
    unsigned address, reg, value, written = 0;
    unsigned reg_max = dataMode == 16 ? 0xFFFF : 0xFF; /* G_LVDS_DATAMODE_16BITS: 16-bit registers */
    while (fgets(line, sizeof line, file)) {
        char *text = line + strspn(line, " \t\r\n");
        if (*text == '\0' || *text == '#')
            continue;
        if (sscanf(text, "%x %x %x %c", &address, &reg, &value, &rest) == 3 && address <= 0xFF && reg <= reg_max && value <= 0xFF) {
            device_registers(device, (uint8_t)address)[reg] = (uint8_t)value;
            written++;
        }
    }
    fclose(file);
    *register_written = written;
    return G_NO_ERROR;
}

uint32_t G_Lvds_FrameGenerator_DisplayBuffer(uint32_t portHandle, const G_Lvds_FrameGenerator_DisplayBuffer_Cmd_t *cmd, const uint8_t *data)
{
    uint32_t rslt = G_NO_ERROR;
    lvds_t *device = open_lvds(portHandle, &rslt);
    if (!device)
        return rslt;
    uint32_t needed = (uint32_t)cmd->HorizontalSize * cmd->VerticalSize * 3;
    if (cmd->Length < needed)
        return fail(G_ERROR_INVALID_PARAMETER, "buffer length %u is below %u x %u x 3 = %u", cmd->Length, cmd->HorizontalSize, cmd->VerticalSize, needed);
    uint8_t *frame = realloc(device->frame, cmd->Length ? cmd->Length : 1);
    if (!frame)
        return fail(G_ERROR_NOT_SUPPORTED, "no memory for a frame of %u bytes", cmd->Length);
    memcpy(frame, data, cmd->Length);
    device->frame = frame;
    return G_NO_ERROR;
}

uint32_t G_Lvds_Common_Data_Register_Write(uint32_t portHandle, const G_Lvds_Common_Data_Register_Write_Cmd_t *cmd)
{
    uint32_t rslt = G_NO_ERROR;
    lvds_t *device = open_lvds(portHandle, &rslt);
    if (!device)
        return rslt;
    uint8_t *regs = device_registers(device, cmd->DeviceAddress);
    for (unsigned i = 0; i < cmd->NumberOfRegisters; i++)
        regs[(uint16_t)(cmd->RegisterAddress + i)] = cmd->Data[i];
    return G_NO_ERROR;
}

uint32_t G_Lvds_Common_Data_I2cTransferEx(uint32_t portHandle, const G_Lvds_Common_Data_I2cTransferEx_Cmd_t *cmd, G_Lvds_Common_Data_I2cTransferEx_Rsp_t *rsp)
{
    uint32_t rslt = G_NO_ERROR;
    lvds_t *device = open_lvds(portHandle, &rslt);
    if (!device)
        return rslt;
    if (cmd->NumberOfTxBytes == 0)
        return fail(G_ERROR_INVALID_PARAMETER, "an I2C transfer needs the device address byte");
    uint8_t address = cmd->TxData[0], *regs = device_registers(device, address);
    uint16_t *pointer = &device->pointer[address >> 1];
    memset(rsp, 0, sizeof *rsp);
    if (address & 1) { /* read from the register pointer on */
        for (unsigned i = 0; i < cmd->NumberOfRxBytes; i++)
            rsp->RxData[i] = regs[(*pointer)++];
        rsp->NumberOfAckBytes = 1;
        rsp->NumberOfRxBytes = cmd->NumberOfRxBytes;
    } else { /* the next byte sets the register pointer, the further bytes are written from there */
        if (cmd->NumberOfTxBytes > 1)
            *pointer = cmd->TxData[1];
        for (unsigned i = 2; i < cmd->NumberOfTxBytes; i++)
            regs[(*pointer)++] = cmd->TxData[i];
        rsp->NumberOfAckBytes = cmd->NumberOfTxBytes;
    }
    return G_NO_ERROR;
}

uint32_t G_Lvds_FrameGenerator_SetDisplayProperties2(uint32_t portHandle, const G_Lvds_FrameGenerator_SetDisplayProperties2_Cmd_t *cmd)
{
    uint32_t rslt = G_NO_ERROR;
    lvds_t *device = open_lvds(portHandle, &rslt);
    if (!device)
        return rslt;
    memcpy(device->timing, cmd->Timing, sizeof device->timing);
    device->timing_set = 1;
    return G_NO_ERROR;
}

uint32_t G_Lvds_FrameGenerator_GetHardwareInfo2(uint32_t portHandle, G_Lvds_FrameGenerator_GetHardwareInfo2_Rsp_t *rsp)
{
    uint32_t rslt = G_NO_ERROR;
    lvds_t *device = open_lvds(portHandle, &rslt);
    if (!device)
        return rslt;
    memset(rsp, 0, sizeof *rsp);
    rsp->HWInfoFlags = device->timing_set ? 1 : 0;
    memcpy(rsp->Timing, device->timing, sizeof rsp->Timing);
    rsp->FpgaVersion = 0x0100;
    rsp->Serializer = 12; /* DS90UB947Q */
    return G_NO_ERROR;
}

/* The device's file store: the regular files of the folder that the setting names, sorted by name. */
static int store_file(const struct dirent *entry) { return entry->d_name[0] != '.'; }

static int store_files(struct dirent ***names)
{
    const char *folder = getenv(FILE_STORE_SETTING);
    int count = folder ? scandir(folder, names, store_file, alphasort) : -1;
    if (count < 0) {
        *names = NULL;
        return 0;
    }
    return count;
}

static uint32_t store_file_size(const struct dirent *entry, char path[4096])
{
    struct stat info;
    snprintf(path, 4096, "%s/%s", getenv(FILE_STORE_SETTING), entry->d_name);
    return stat(path, &info) == 0 ? (uint32_t)info.st_size : 0;
}

static void free_store_files(struct dirent **names, int count)
{
    for (int i = 0; i < count; i++)
        free(names[i]);
    free(names);
}

uint32_t G_Lvds_FrameGenerator_GetMemoryInfo(uint32_t portHandle, G_Lvds_FrameGenerator_GetMemoryInfo_Rsp_t *rsp)
{
    uint32_t rslt = G_NO_ERROR;
    if (!open_lvds(portHandle, &rslt))
        return rslt;
    struct dirent **names;
    int count = store_files(&names);
    uint64_t used = 0;
    memset(rsp, 0, sizeof *rsp);
    for (int i = 0; i < count && i < MAX_FILES; i++) {
        char path[4096];
        used += store_file_size(names[i], path);
        rsp->FileNumbers[rsp->NumberOfFiles++] = (uint8_t)i;
    }
    free_store_files(names, count);
    rsp->MemorySize = MEMORY_SIZE;
    rsp->FreeMemory = used < MEMORY_SIZE ? MEMORY_SIZE - (uint32_t)used : 0;
    return G_NO_ERROR;
}

uint32_t G_Lvds_FrameGenerator_GetFileInfo(uint32_t portHandle, uint8_t fileNumber, G_Lvds_FrameGenerator_GetFileInfo_Rsp_t *rsp)
{
    uint32_t rslt = G_NO_ERROR;
    if (!open_lvds(portHandle, &rslt))
        return rslt;
    struct dirent **names;
    int count = store_files(&names);
    if (fileNumber >= count) {
        free_store_files(names, count);
        return fail(G_ERROR_NOT_FOUND, "file %u is not stored", fileNumber);
    }
    char path[4096];
    uint8_t header[54] = {0};
    uint32_t size = store_file_size(names[fileNumber], path);
    free_store_files(names, count);
    FILE *file = fopen(path, "rb");
    size_t got = file ? fread(header, 1, sizeof header, file) : 0;
    if (file)
        fclose(file);
    memset(rsp, 0, sizeof *rsp);
    rsp->FileSize = size;
    if (got == sizeof header && header[0] == 'B' && header[1] == 'M') { /* BITMAPFILEHEADER, BITMAPINFOHEADER */
        rsp->FileType = 1;
        memcpy(&rsp->FileSize, header + 2, 4);
        memcpy(&rsp->Width, header + 18, 4);
        memcpy(&rsp->Height, header + 22, 4);
        memcpy(&rsp->BitDepth, header + 28, 2);
    }
    return G_NO_ERROR;
}
