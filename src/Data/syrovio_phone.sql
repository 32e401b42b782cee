-- 酒店电话计费：建表及初始数据（可重复执行，不删除已有数据）

CREATE TABLE IF NOT EXISTS settings (
    id serial PRIMARY KEY,
    key varchar(100) NOT NULL UNIQUE,
    value varchar(500)
);

CREATE TABLE IF NOT EXISTS users (
    id serial PRIMARY KEY,
    username varchar(50) NOT NULL UNIQUE,
    password varchar(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS phone_rate (
    id serial PRIMARY KEY,
    code varchar(50),
    first_time int NOT NULL DEFAULT 0,
    first_rate numeric(10,2) NOT NULL DEFAULT 0,
    unit_time int NOT NULL DEFAULT 0,
    unit_rate numeric(10,2) NOT NULL DEFAULT 0,
    surcharge numeric(10,2) NOT NULL DEFAULT 0,
    service_charge numeric(10,4) NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS phone_area (
    id serial PRIMARY KEY,
    code varchar(20),
    name varchar(50),
    type int NOT NULL DEFAULT 0,
    phone_rate_id int NOT NULL REFERENCES phone_rate (id),
    phone_rate_id2 int REFERENCES phone_rate (id),
    discount_period_code varchar(50)
);

CREATE TABLE IF NOT EXISTS phone_area_prefix (
    id serial PRIMARY KEY,
    code varchar(20) NOT NULL,
    type int NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS discount_period (
    id serial PRIMARY KEY,
    type varchar(20) NOT NULL,
    code varchar(50) NOT NULL,
    week varchar(20),
    period_date timestamp NOT NULL DEFAULT '0001-01-01',
    start_time1 timestamp NOT NULL DEFAULT '0001-01-01',
    end_time1 timestamp NOT NULL DEFAULT '0001-01-01',
    start_time2 timestamp NOT NULL DEFAULT '0001-01-01',
    end_time2 timestamp NOT NULL DEFAULT '0001-01-01',
    unit_time int NOT NULL DEFAULT 60,
    unit_rate numeric(10,2) NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS phone_bill (
    id varchar(30) PRIMARY KEY,
    call_number varchar(30),
    relay varchar(30),
    called_number varchar(50),
    called_area varchar(50),
    call_start_time timestamp NOT NULL,
    call_time_span int NOT NULL DEFAULT 0,
    money numeric(10,2) NOT NULL DEFAULT 0,
    is_sended boolean NOT NULL DEFAULT false,
    send_result varchar(10),
    created_at timestamp NOT NULL,
    phone_rate_id int REFERENCES phone_rate (id)
);

-- 设置
INSERT INTO settings (key, value) VALUES
    ('Receiver.Type', 'SocketServer'),
    ('Receiver.Machine.Name', '通用话单机'),
    ('Receiver.Machine.File', 'Generic.xml'),
    ('Receiver.SocketServer.Port', '9100'),
    ('Receiver.SocketClient.IP', '127.0.0.1'),
    ('Receiver.SocketClient.Port', '9101'),
    ('Receiver.COM.PortName', '/dev/ttyS0'),
    ('Receiver.COM.BaudRate', '9600'),
    ('Receiver.COM.DataBits', '8'),
    ('Receiver.COM.StopBits', '1'),
    ('Receiver.COM.Parity', '无'),
    ('Receiver.COM.Handshake', '无'),
    ('Receiver.COM.ReadTimeout', '1000'),
    ('Receiver.Software.Name', '通用计费软件'),
    ('Receiver.Software.File', 'Generic.xml'),
    ('Receiver.Software.DataFilePath', '/tmp/syrovio-phone/bills/bills.txt'),
    ('Receiver.Software.Password', ''),
    ('Receiver.Software.Interval', '1'),
    ('Receiver.Software.LastProcessDate', ''),
    ('PMS.Sender.Type', 'Server'),
    ('PMS.Sender.AccountType', '1'),
    ('PMS.Sender.Server.URL', 'http://127.0.0.1:8080'),
    ('PMS.Sender.Server.HotelID', '1'),
    ('PMS.Sender.Client.IP', '127.0.0.1'),
    ('PMS.Sender.Client.Port', '9102'),
    ('PMS.Listener.Port', '9103')
ON CONFLICT (key) DO NOTHING;

-- 登录用户
INSERT INTO users (username, password) VALUES ('admin', 'admin') ON CONFLICT (username) DO NOTHING;

-- 费率：1 本地，3 国内长途，5 国际长途，6 IP
INSERT INTO phone_rate (id, code, first_time, first_rate, unit_time, unit_rate, surcharge, service_charge) VALUES
    (1, '本地', 180, 0.20, 60, 0.10, 0, 0),
    (3, '国内长途', 0, 0, 60, 0.30, 0, 0),
    (5, '国际长途', 0, 0, 60, 2.00, 0, 0),
    (6, 'IP', 0, 0, 60, 0.30, 0, 0)
ON CONFLICT (id) DO NOTHING;
SELECT setval('phone_rate_id_seq', GREATEST((SELECT max(id) FROM phone_rate), 6));

-- 默认区域：本地(无区号)、国内长途(0)、国际长途(00)
INSERT INTO phone_area (code, name, type, phone_rate_id)
SELECT NULL, '本地', 0, 1 WHERE NOT EXISTS (SELECT 1 FROM phone_area WHERE type = 0 AND code IS NULL);
INSERT INTO phone_area (code, name, type, phone_rate_id)
SELECT '0', '国内长途', 1, 3 WHERE NOT EXISTS (SELECT 1 FROM phone_area WHERE type = 1 AND code = '0');
INSERT INTO phone_area (code, name, type, phone_rate_id)
SELECT '00', '国际长途', 2, 5 WHERE NOT EXISTS (SELECT 1 FROM phone_area WHERE type = 2 AND code = '00');
