-- Sample database for the SMO stand-in in stubs/Smo: App.config points the program at it.
-- Drops what it creates first, so it can run again on the same server.
DROP DATABASE IF EXISTS "SampleDb" WITH (FORCE);
DROP ROLE IF EXISTS sample;
CREATE ROLE sample LOGIN PASSWORD 'sample';
CREATE DATABASE "SampleDb" OWNER sample;
\connect "SampleDb"
SET ROLE sample;
CREATE SCHEMA dbo;
CREATE SCHEMA sales;
CREATE TABLE dbo."Customers" ("Id" integer NOT NULL, "Name" varchar(40) NOT NULL, "Email" varchar(80), "Since" date);
CREATE TABLE sales."Orders" ("Id" integer NOT NULL, "CustomerId" integer NOT NULL, "Total" numeric(10, 2), "Placed" timestamp NOT NULL);
