-- Database of RenneRa, as named in ConfigData, with the tables and columns that the code uses.
CREATE DATABASE IF NOT EXISTS rennera CHARACTER SET utf8mb4;
USE rennera;

-- DeviceId is the key, so inserting an ID that is already stored is refused.
CREATE TABLE IF NOT EXISTS Devices (
    DeviceId  VARCHAR(32) NOT NULL PRIMARY KEY,
    Type      VARCHAR(32) NOT NULL,
    Firmware  VARCHAR(255) NOT NULL,
    Bluetooth VARCHAR(255) NULL,
    Company   VARCHAR(255) NULL,
    Site      VARCHAR(255) NULL
);

CREATE TABLE IF NOT EXISTS Company (
    회사명 VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS Site (
    회사명     VARCHAR(255) NOT NULL,
    작업현장명 VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS UserCompany (
    SeqNum  INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UserID  VARCHAR(255) NOT NULL,
    Company VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS SkDevice (
    deviceId VARCHAR(32) NOT NULL
);
